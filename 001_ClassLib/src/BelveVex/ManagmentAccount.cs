/*
 * Holds the identifier passed to its internal constructor and returns it through the internal Guid
 * method.
 */
using System;

namespace BelveVex
{
    public class ManagmentAccount : IManagmentAccount
    {

        string _Guid = string.Empty;
        internal ManagmentAccount(string guid)
        {
            _Guid = guid;
        }
        internal string Guid()
        {
            return _Guid;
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

        /// <summary>
        /// Password has only a setter, so callers can assign a SecureString but never read it back
        /// through this property; Type, by contrast, is read-only.
        /// </summary>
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
