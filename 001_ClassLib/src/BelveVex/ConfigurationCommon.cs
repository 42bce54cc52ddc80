using System;
using System.Diagnostics;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using QuasaVan.Properties;

namespace BelveVex.ConfigurationCommon
{
    /// <summary>
    /// Encrypts the passwords kept in the database with this machine's data protection key, and decrypts them
    /// (the model also names it Encryptor).
    /// </summary>
    public class EncAndDec
    {
        public string EncryptString(SecureString password)
        {
            byte[] plain = Encoding.UTF8.GetBytes(Converter.SecurityStringToString(password) ?? String.Empty);
            return Convert.ToBase64String(ProtectedData.Protect(plain, null, DataProtectionScope.LocalMachine));
        }

        public SecureString DecryptString(string encrypted)
        {
            if (String.IsNullOrEmpty(encrypted))
                return new SecureString();
            byte[] plain = ProtectedData.Unprotect(Convert.FromBase64String(encrypted), null, DataProtectionScope.LocalMachine);
            return Converter.StringToSecurityString(Encoding.UTF8.GetString(plain));
        }
    }

    /// <summary>
    /// Runs the password-change program (ProvidersTool in the install folder) and keeps its outcome.
    /// </summary>
    public class ProcessHelper
    {
        private string error = String.Empty;
        private int exitCode;

        public void SetProcessArgs(string args)
        {
            try
            {
                ProcessStartInfo info = new ProcessStartInfo(Path.Combine(DBSettings.InstallPath, Resources.PATH_TOOL), args);
                info.UseShellExecute = false;
                info.CreateNoWindow = true;
                using (Process process = Process.Start(info))
                {
                    process.WaitForExit();
                    exitCode = process.ExitCode;
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
        }

        /// <summary>
        /// Why the program could not be run; empty when it ran.
        /// </summary>
        public string Error()
        {
            return error;
        }

        /// <summary>
        /// True when the program failed to change the password.
        /// </summary>
        public bool Result()
        {
            return exitCode != 0;
        }
    }
}
