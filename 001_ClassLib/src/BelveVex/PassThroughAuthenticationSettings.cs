/*
 * Holds the identifier passed to its internal constructor, read back through the internal Guid
 * method, alongside three boolean settings named InheritEnabled, RDP and DirectPassword.
 */
using System;

namespace BelveVex
{
    public class PassThroughAuthenticationSettings : IPassThroughAuthenticationSettings
    {

        string _Guid = string.Empty;
        /// <summary>
        /// The internal constructor limits creation to this assembly, and the id is stored as given
        /// with no check for null or empty.
        /// </summary>
        internal PassThroughAuthenticationSettings(string guid)
        {
            _Guid = guid;
        }
        internal string Guid()
        {
            return _Guid;
        }
        public bool InheritEnabled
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

        public bool RDP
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

        public bool DirectPassword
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
    }
}
