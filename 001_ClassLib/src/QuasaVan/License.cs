/*
 * A data contract that exposes the product's license state to the client and accepts new license
 * codes. The constructor reads the product identifiers from resources and builds a LicenseHelper.
 * Each serialized property then asks that helper on every read.
 */
using System;
using EllaVanLib;
using QuasaVan.Properties;

namespace QuasaVan
{
    [System.Runtime.Serialization.DataContractAttribute]
    public class License
    {
        internal bool isFullVersion = false;
        string productCode;
        string productName;

        string[] productCodes;

        public License()
        {
            productCode = Resources.STR_PRODUCT_CODE;
            productName = Resources.STR_PRODUCT_NAME;
            // Split keeps surrounding spaces, so "A, B" yields "A" and " B".
            productCodes = Resources.STR_PRODUCT_CODES.Split(',');
            isFullVersion = AD_Utils.IsFullVersion(productCode);
            licenseHelper = new LicenseHelper(productCode, productName, productCodes, false, isFullVersion, 4, 1);
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public bool isEval
        {
            get { return licenseHelper.IsEval(); }
            // The empty setter discards incoming values; the value is always recomputed from
            // licenseHelper.
            set { }
        }
        [System.Runtime.Serialization.DataMemberAttribute]
        public int LicenseLeft
        {
            get { return licenseHelper.GetDaysLicenseLeft(); }
            set { }
        }
        [System.Runtime.Serialization.DataMemberAttribute]
        public int SupportLeft
        {
            get { return licenseHelper.GetDaysSupportLeftNew(); }
            set { }
        }
        [System.Runtime.Serialization.DataMemberAttribute]
        public bool isFreeware
        {
            // Reported as freeware exactly when the helper says the license is not commercial.
            get { return !licenseHelper.isCommercial; }
            set { }
        }

        internal LicenseHelper licenseHelper = null;

        #region changeLicenseCode
        /// <summary>
        /// The code is checked against the company, the count as a string and all product codes. If
        /// the check fails, an exception is thrown and nothing is saved.
        /// </summary>
        internal void ChangeLicense(string company, int count, string code)
        {
            if (!this.licenseHelper.CheckLicenseCode(company, count.ToString(), code, productCodes))
                throw new Exception(Resources.STR_ERROR_LICENSE_CODE);
            else
            {
                licenseHelper.SaveLicenseCode(productCode, company, count.ToString(), code);
            }
        }
        #endregion
    }
}
