/*
 * Keeps the identifier handed to its internal constructor and gives it back through the internal
 * Guid method, so only code in this assembly can create an instance or read that identifier.
 */
using System;
using System.Collections.Generic;
namespace BelveVex
{
    public class FolderDiscovery : IFolderDiscovery
    {
        string _guid = string.Empty;

        internal FolderDiscovery(string guid)
        {
            _guid = guid;
        }
        internal string Guid()
        {
            return _guid;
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
