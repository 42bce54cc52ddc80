// Stand-in for the vendor's AD_Utils; here: the product's edition setting, DWORD "FullVersion" = 1 under HKLM\SOFTWARE\EllaVan\<product>.
using System;
using Microsoft.Win32;

namespace EllaVanLib
{
    public static partial class AD_Utils
    {
        public static bool IsFullVersion(string productId)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\EllaVan\" + productId))
            {
                return key != null && Convert.ToInt32(key.GetValue("FullVersion", 0)) == 1;
            }
        }
    }
}
