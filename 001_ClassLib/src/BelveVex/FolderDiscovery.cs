using System;
using System.Collections.Generic;
namespace BelveVex
{
    public class FolderDiscovery : IFolderDiscovery
    {
        string _path = string.Empty;

        internal FolderDiscovery(string Path)
        {
            _path = Path;
        }
        internal string GetPath()
        {
            return _path;
        }
        public IEnumerable<IDiscoveryRule> Rules
        {
            get { throw new NotImplementedException(); }
        }

        public void AddRule(IDiscoveryRule Discovery)
        {
            throw new NotImplementedException();
        }

        public void Load()
        {
            throw new NotImplementedException();
        }
    }
}
