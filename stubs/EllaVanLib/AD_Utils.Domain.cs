// Stand-in for the directory members of the vendor library's AD_Utils (EllaVanLib): the LDAP path of a domain, its
// domain controllers, SIDs as text and the logon name of a SID, looked up over LDAP (System.DirectoryServices) at the
// domain controller that the settings name: registry key HKLM\SOFTWARE\EllaVan\Domains\<NetBIOS name of the domain>,
// values Server (host:port of a domain controller) and DN (the domain's distinguished name). stubs/ActiveDirectory
// serves such a domain on this machine.
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Security.Principal;
using System.Text;
using Microsoft.Win32;

namespace EllaVanLib
{
	public static partial class AD_Utils
	{
		// LDAP filters, {0} = user name without its domain: the exact account name, then names that begin with it.
		// (Active Directory's ambiguous name resolution "(anr={0})" written out, as plain LDAP servers lack it.)
		public static string filter = "(sAMAccountName={0})";
		public static string filter_anr = "(|(sAMAccountName={0}*)(cn={0}*)(displayName={0}*))";

		// The settings of a domain named by its NetBIOS or DNS name (a DNS name's first label is its NetBIOS name); null if none.
		static RegistryKey OpenDomainKey(string domainName)
		{
			return Registry.LocalMachine.OpenSubKey(@"SOFTWARE\EllaVan\Domains\" + domainName.Split('.')[0]);
		}

		// netbiosName: the domain's NetBIOS name; ldapDomain: "server/DN", the domain as "LDAP://" + ldapDomain binds it.
		public static void GetDomainParameters(string domainName, ref string netbiosName, ref string ldapDomain)
		{
			using (RegistryKey key = OpenDomainKey(domainName))
			{
				if (key == null)
					throw new ArgumentException("The domain " + domainName + " is not known.");
				netbiosName = domainName.Split('.')[0];
				ldapDomain = key.GetValue("Server") + "/" + key.GetValue("DN");
			}
		}

		// Adds the host names of the domain's controllers; none for a domain that is not known.
		public static void GetDCList_New(string domain, List<string> dcList)
		{
			using (RegistryKey key = OpenDomainKey(domain))
				if (key != null)
					dcList.Add(key.GetValue("Server").ToString().Split(':')[0]);
		}

		// Binary SID (as in objectSid) to its text form S-1-5-21-...
		public static string GetSidString(byte[] sid)
		{
			return new SecurityIdentifier(sid, 0).Value;
		}

		// DOMAIN\sAMAccountName of the account with this SID in the domain of this machine.
		public static string GetLogonNameFromSID(string sid)
		{
			SecurityIdentifier id = new SecurityIdentifier(sid);
			byte[] bytes = new byte[id.BinaryLength];
			id.GetBinaryForm(bytes, 0);
			StringBuilder value = new StringBuilder();
			foreach (byte b in bytes)
				value.Append('\\').Append(b.ToString("x2"));

			string netbiosName = null, ldapDomain = null;
			GetDomainParameters(Environment.UserDomainName, ref netbiosName, ref ldapDomain);
			DirectorySearcher ds = new DirectorySearcher(new DirectoryEntry("LDAP://" + ldapDomain), "(objectSid=" + value + ")", new[] { "sAMAccountName" });
			SearchResult res = ds.FindOne();
			if (res == null)
				throw new ArgumentException("No account of " + netbiosName + " has the SID " + sid + ".");
			return netbiosName + @"\" + res.Properties["sAMAccountName"][0];
		}
	}
}
