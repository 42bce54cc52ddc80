// Stand-in for LSA private data (LsaStorePrivateData): keeps the secret on this machine as the value "CurrVal"
// of HKLM\SECURITY\Policy\Secrets\<key name> (Mono's registry files), not encrypted.
using Microsoft.Win32;

namespace EllaVanLib
{
    public class LSA_Utils
    {
        private readonly string keyName;

        public LSA_Utils(string keyName)
        {
            this.keyName = keyName;
        }

        public void SavePrivateData(string data)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SECURITY\Policy\Secrets\" + keyName))
            {
                key.SetValue("CurrVal", data);
            }
        }

        public string RetrievePrivateData()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SECURITY\Policy\Secrets\" + keyName))
            {
                return key == null ? null : (string)key.GetValue("CurrVal");
            }
        }
    }
}
