/*
 * Copies a BelveVex.Role into a flat data-contract object that holds its Guid, name, description,
 * type and parent Guid as plain values. Only the internal constructor fills it, and after that
 * only Description can change.
 */
using System.Runtime.Serialization;
using BelveVex;

namespace QuasaVan
{
    [DataContract]
    public class Role
    {
        BelveVex.RoleType _Type;
        string _Guid = string.Empty;
        string _Name = string.Empty;
        string _Description = string.Empty;
        string _ParentRole = string.Empty;

        internal Role(BelveVex.Role load)
        {
            LoadRole(load);
        }

        void LoadRole(BelveVex.Role load)
        {
            _Guid = load.Guid;
            _Name = load.Name;
            _Description = load.Description;
            _Type = load.Type;
            // A role with no parent keeps an empty string for ParentRole, not null.
            if (load.ParentRole != null)
            {
                _ParentRole = load.ParentRole.Guid;
            }
        }

        [DataMember]
        public string Guid
        {
            get { return _Guid; }
            // Data members need a setter to serialize. This one discards the value, as do the
            // setters of Name, Type and ParentRole.
            set { }
        }

        [DataMember]
        public string Name
        {
            get { return _Name; }
            set { }
        }

        [DataMember]
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        [DataMember]
        public RoleType Type
        {
            get { return _Type; }
            set { }
        }

        [DataMember]
        public string ParentRole
        {
            get { return _ParentRole; }
            set { }
        }
    }
}
