/*
 * Serializable record linking a role id to a node id with a TypeAccess value and an optional path
 * string; every setter is empty, so the constructor fixes all four values.
 */
using System;
using System.Runtime.Serialization;


namespace BelveVex
{
    [DataContract]
    public class NodeAccess : INodeAccess
    {
        TypeAccess _Type;
        string _GuidRole = string.Empty;
        string _GuidNode = string.Empty;
        string _PathNodes = string.Empty;

        /// <summary>
        /// Leaves both ids and the path as empty strings.
        /// </summary>
        internal NodeAccess()
        { 
        }
        /// <summary>
        /// Leaves PathNodes empty; the four-argument overload below also sets it.
        /// </summary>
        internal NodeAccess(TypeAccess type, string role, string node)
        {
            _Type = type;
            _GuidRole = role;
            _GuidNode = node;
        }
        internal NodeAccess(TypeAccess type, string role, string node, string path)
        {
            _Type = type;
            _GuidRole = role;
            _GuidNode = node;
            _PathNodes = path;
        }
        [DataMember]
        public string GuidRole
        {
            get { return _GuidRole; }
            set { }
        }

        [DataMember]
        public string GuidNode
        {
            get { return _GuidNode; }
            set { }
        }
        [DataMember]
        public string PathNodes
        {
            get { return _PathNodes; }
            set { }
        }
        [DataMember]
        public TypeAccess Type
        {
            get { return _Type; }
            set { }
        }
    }
}
