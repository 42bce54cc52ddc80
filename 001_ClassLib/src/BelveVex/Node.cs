/*
 * Serializable name-and-id record: the one-argument constructor creates a fresh GUID string as the
 * id, the two-argument one keeps a given id, and the parameterless one leaves both empty.
 */
using System;
using System.Runtime.Serialization;

namespace BelveVex
{
    [DataContract]
    public class Node : INode
    {
        string _Guid = string.Empty;
        string _Name = string.Empty;

        internal Node()
        { 
        }

        internal Node(string name)
        {
            _Name = name;
            _Guid = System.Guid.NewGuid().ToString();
        }
        internal Node(string name, string guid)
        {
            _Name = name;
            _Guid = guid;
        }
        /// <summary>
        /// Assignments are dropped; the values come only from a constructor.
        /// </summary>
        [DataMember]
        public string Guid
        {
            get { return _Guid; }
            set { }
        }

        [DataMember]
        public string Name
        {
            get { return _Name; }
            set { }
        }
    }
}
