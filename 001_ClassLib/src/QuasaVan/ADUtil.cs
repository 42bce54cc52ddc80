using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Net;
using System.Net.NetworkInformation;
using EllaVanLib;

namespace QuasaVan
{
    // Account and address helpers of discovery: the accounts of a domain OU, IP ranges, ping, the local accounts of a machine.
    internal static class ADUtil
    {
        // ou: distinguished name of an OU of this machine's domain; filter: an LDAP filter the accounts must match too
        // (empty = all). Returns DOMAIN\sAMAccountName of the user accounts in the OU and below it (no computers, gMSAs).
        internal static List<string> GetAccounts(string ou, string filter)
        {
            List<string> result = new List<string>();
            string domain = string.Empty, ldapDomain = string.Empty;
            AD_Utils.GetDomainParameters(Environment.UserDomainName, ref domain, ref ldapDomain);
            // Keeps the text up to and including the first '/', e.g. "dc1.corp.local/DC=corp"
            // becomes "dc1.corp.local/". Without a '/', the result is empty and the bind names no
            // server.
            string server = ldapDomain.Substring(0, ldapDomain.IndexOf('/') + 1);
            using (DirectoryEntry entry = new DirectoryEntry("LDAP://" + server + ou))
            using (DirectorySearcher ds = new DirectorySearcher(entry,
                "(&(objectClass=user)(!(objectClass=computer))" + filter + ")", new[] { "sAMAccountName" }))
            {
                // A nonzero PageSize turns on paged search, so FindAll returns every match rather
                // than stopping at the server's size limit.
                ds.PageSize = 1000;
                using (SearchResultCollection all = ds.FindAll())
                    foreach (SearchResult res in all)
                        result.Add(domain + @"\" + res.Properties["sAMAccountName"][0]);
            }
            return result;
        }

        // range: IPv4 addresses and from-to ranges separated by commas or semicolons, e.g. "10.0.0.1-10.0.0.20; 10.0.1.5";
        // empty = none.
        internal static List<IPAddress> GetListIP(string range)
        {
            List<IPAddress> result = new List<IPAddress>();
            if (string.IsNullOrEmpty(range))
                return result;
            foreach (string part in range.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] ends = part.Split('-');
                for (long a = ToNumber(ends[0]), to = ToNumber(ends[ends.Length - 1]); a <= to; a++)
                    result.Add(new IPAddress(new[] { (byte)(a >> 24), (byte)(a >> 16), (byte)(a >> 8), (byte)a }));
            }
            return result;
        }

        static long ToNumber(string ip)
        {
            byte[] b = IPAddress.Parse(ip.Trim()).GetAddressBytes();
            return (long)b[0] << 24 | (long)b[1] << 16 | (long)b[2] << 8 | b[3];
        }

        // accounts: SERVER\user names; names: user names (with or without SERVER\), compared without case.
        internal static List<string> GetInclude(List<string> accounts, List<string> names)
        {
            return accounts.FindAll(a => IsNamed(a, names));
        }

        internal static List<string> GetExclude(List<string> accounts, List<string> names)
        {
            return accounts.FindAll(a => !IsNamed(a, names));
        }

        static bool IsNamed(string account, List<string> names)
        {
            string user = account.Substring(account.LastIndexOf('\\') + 1);
            // Only the part after the last '\' counts on both sides, and only the names are
            // trimmed, so "OTHER\admin" matches "SRV1\Admin".
            return names.Exists(n => string.Equals(n.Substring(n.LastIndexOf('\\') + 1).Trim(), user, StringComparison.OrdinalIgnoreCase));
        }

        internal static bool PingHost(IPAddress ip)
        {
            using (Ping ping = new Ping())
                return ping.Send(ip).Status == IPStatus.Success;
        }

        // SERVER\user names of the local user accounts of a machine, read through Windows' WinNT:// (ADSI) provider.
        // Mono's System.DirectoryServices has no WinNT provider (it speaks LDAP only): this cannot run under Mono.
        internal static List<string> GetLocalAccounts(string server)
        {
            List<string> result = new List<string>();
            // Each child is disposed after use. Only entries of schema class "User" are kept, so
            // groups and services are skipped.
            using (DirectoryEntry machine = new DirectoryEntry("WinNT://" + server + ",computer"))
                foreach (DirectoryEntry child in machine.Children)
                    using (child)
                        if (child.SchemaClassName == "User")
                            result.Add(server + @"\" + child.Name);
            return result;
        }
    }
}
