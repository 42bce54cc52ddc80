// Stand-in for the vendor's licence check: it never reports a valid licence and never accepts a licence code.
using Microsoft.Win32;

namespace EllaVanLib
{
    public class LicenseHelper
    {
        public bool isCommercial;

        private readonly string productId;

        public LicenseHelper(string productId, string productName, string[] modules, bool online, bool isFullVersion, int majorVersion, int minorVersion)
        {
            this.productId = productId;
            isCommercial = isFullVersion;
        }

        public bool GetLicense()
        {
            return false;
        }

        public int GetDaysLicenseLeft()
        {
            return 0;
        }

        public int GetDaysSupportLeftNew()
        {
            return 0;
        }

        public bool IsEval()
        {
            return !GetLicense();
        }

        public bool CheckLicenseCode(string company, string count, string code, string[] productCodes)
        {
            return false;
        }

        // Reached only after CheckLicenseCode accepted the code, which it never does.
        public void SaveLicenseCode(string productCode, string company, string count, string code)
        {
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\EllaVan\" + productId + @"\License", productCode, company + "|" + count + "|" + code);
        }
    }
}
