using System;

namespace BelveVex
{
    public class ManagmentAccount : IManagmentAccount
    {

        string _GuidFolder = string.Empty;
        internal ManagmentAccount(string GuidFolder)
        {
            _GuidFolder = GuidFolder;
        }
        internal string GetGuidFolder()
        {
            return _GuidFolder;
        }
        public bool InheritanceEnabled
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public string AccountName
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public System.Security.SecureString Password
        {
            set { throw new NotImplementedException(); }
        }

        public ManagmentAccountType Type
        {
            get { throw new NotImplementedException(); }
        }
    }
}
