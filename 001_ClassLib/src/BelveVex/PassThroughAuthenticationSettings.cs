using System;

namespace BelveVex
{
    public class PassThroughAuthenticationSettings : IPassThroughAuthenticationSettings
    {

        string _GuidFolder = string.Empty;
        internal PassThroughAuthenticationSettings(string GuidFolder)
        {
            _GuidFolder = GuidFolder;
        }
        internal string GetGuidFolder()
        {
            return _GuidFolder;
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
