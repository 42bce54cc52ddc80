/*
 * Reads and writes the product's settings under the HKLM key named by
 * ProjectConstants.REGISTRY_PATH. DBSettings fills its properties once, in its constructor, from
 * the DBSettings subkey. Its password is fetched from LSA private data on every read, and
 * assigning it does nothing. SMTPSettings keeps nothing in memory: each property get reads the
 * SMTPSettings subkey with a default, and each set writes the value and then records an audit
 * entry under the current admin user's login name.
 */
using System;
using System.Net.Mail;
using System.Runtime.Serialization;
using System.Security;
using Microsoft.Win32;
using EllaVanLib;
using QuasaVan;
using QuasaVan.Properties;

namespace BelveVex
{
    /// <summary>
    /// Database settings, as the setup tool writes them: HKLM\SOFTWARE\EllaVan\(product)\DBSettings,
    /// the password through LSA_Utils.
    /// </summary>
    [DataContract]
    public class DBSettings : IDBSettings
    {
        public DBSettings()
        {
            // OpenSubKey gives null when the key is missing. Every property then keeps its
            // default: null strings and IsIntegrated false.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ProjectConstants.REGISTRY_PATH + @"\DBSettings"))
            {
                if (key == null)
                    return;
                Server = (string)key.GetValue("Server");
                DatabaseName = (string)key.GetValue("Database");
                UserName = (string)key.GetValue("UserName");
                // Only a stored value of exactly 1 counts. A DWORD 1 or the string "1" gives true;
                // 0, 2 or a missing value gives false; text that is not a number throws
                // FormatException.
                IsIntegrated = Convert.ToInt32(key.GetValue("Integrated Security", 0)) == 1;
                // Unlike the other strings, a missing URL reads as empty, not null.
                ReportServerURL = (string)key.GetValue("ReportServerURL", String.Empty);
            }
        }

        internal DBSettings(AdminUser currentUser) : this()
        {
        }

        /// <summary>
        /// Folder the product is installed in.
        /// </summary>
        public static string InstallPath
        {
            get
            {
                // Needs the product key to exist: otherwise OpenSubKey returns null and GetValue
                // throws NullReferenceException. The value is read again on every access.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ProjectConstants.REGISTRY_PATH))
                {
                    return (string)key.GetValue(ProjectConstants.INSTALL_PATH_VALUE);
                }
            }
        }

        [DataMember]
        public string Server { get; set; }
        [DataMember]
        public string DatabaseName { get; set; }
        [DataMember]
        public bool IsIntegrated { get; set; }
        [DataMember]
        public string UserName { get; set; }
        [DataMember]
        public string ReportServerURL { get; set; }

        public SecureString Password
        {
            // Each read fetches the secret again and returns a new read-only SecureString.
            get { return Converter.StringToSecurityString(new LSA_Utils(ProjectConstants.DB_PASSWORD_KEY).RetrievePrivateData()); }
            set { }
        }
    }

    /// <summary>
    /// Mail server the service sends its messages through, kept beside the database settings
    /// (HKLM\SOFTWARE\EllaVan\(product)\SMTPSettings).
    /// </summary>
    [DataContract]
    public class SMTPSettings : ISMTPSettings
    {
        /// <summary>
        /// Used only to name the user in the audit entry that each setter writes.
        /// </summary>
        AdminUser CurrentUser;

        internal SMTPSettings(AdminUser currentUser)
        {
            CurrentUser = currentUser;
        }

        [DataMember]
        public int Port
        {
            // Gives 25 when the key or the value is missing. Convert.ToInt32 accepts both the
            // DWORD the setter writes and a numeric string.
            get { return Convert.ToInt32(Read("Port", 25)); }
            set { Write("Port", value, Resources.STR_EMAILSETTINGPORTSAVED); }
        }

        [DataMember]
        public string Server
        {
            get { return (string)Read("Server", String.Empty); }
            set { Write("Server", value, Resources.STR_EMAILSETTINGSERVERNAMESAVED); }
        }

        [DataMember]
        public string SenderAddress
        {
            get { return (string)Read("SenderAddress", String.Empty); }
            set { Write("SenderAddress", value, Resources.STR_EMAILSETTINGSENDERADRESSSAVED); }
        }

        /// <summary>
        /// Sends a test message to the address through the configured server.
        /// </summary>
        public void VerifyEMail(string Email)
        {
            // Reads Server, Port and SenderAddress from the registry at the moment of the call.
            // SmtpClient.Send throws SmtpException when the server can't be reached or refuses the
            // message, so the caller learns of a failure only through that exception.
            using (SmtpClient client = new SmtpClient(Server, Port))
            {
                client.Send(SenderAddress, Email, "Privileged Account Manager", "This is a test message of the Privileged Account Manager.");
            }
        }

        private static object Read(string name, object defaultValue)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ProjectConstants.REGISTRY_PATH + @"\SMTPSettings"))
            {
                // A missing key and a missing value both give defaultValue.
                return key == null ? defaultValue : key.GetValue(name, defaultValue);
            }
        }

        private void Write(string name, object value, string message)
        {
            // CreateSubKey opens the key, or creates it on the first write. Writing under HKLM
            // needs administrative rights.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ProjectConstants.REGISTRY_PATH + @"\SMTPSettings"))
            {
                key.SetValue(name, value);
            }
            // The audit entry is written only after the registry write succeeds. The resource text
            // is formatted with the new value as its argument, so setting Port to 587 puts 587
            // into the message.
            AuditLog.Log(CurrentUser.LogInName, String.Format(message, value), true, "", "", AuditState.REPORTS);
        }
    }
}
