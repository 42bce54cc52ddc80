/*
 * Small model types for the rest of the library: character-class flags for generated passwords, a
 * holder for a workflow id, read-only records for an element and for a role's access to one, and
 * Converter, which moves passwords between SecureString and plain strings. Converter holds the
 * logic. SymbolSettings, Workflow, Element and ElementAccess only carry values, set in their
 * constructors or, for SymbolSettings, also by serialisation.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security;

namespace BelveVex
{
    /// <summary>
    /// Which kinds of characters a part of a generated password may hold.
    /// </summary>
    [DataContract]
    public class SymbolSettings : ISymbolSettings
    {
        /// <summary>
        /// Sets all four flags at once. A data contract serialiser skips constructors and fills the
        /// same properties through their setters instead.
        /// </summary>
        public SymbolSettings(bool isUpperCase, bool isLowerCase, bool isNumbers, bool isSymbols)
        {
            IsUpperCase = isUpperCase;
            IsLowerCase = isLowerCase;
            IsNumbers = isNumbers;
            IsSymbols = isSymbols;
        }

        [DataMember]
        public bool IsUpperCase { get; set; }
        [DataMember]
        public bool IsLowerCase { get; set; }
        [DataMember]
        public bool IsNumbers { get; set; }
        [DataMember]
        public bool IsSymbols { get; set; }
    }

    /// <summary>
    /// Approval workflow settings of a folder or account, known by their id.
    /// </summary>
    public class Workflow
    {
        private string workflowGuid;

        internal Workflow(string workflowGuid)
        {
            // The id can't change after construction. Code outside the assembly can neither create
            // a Workflow nor read its id, because both the constructor and Guid() are internal.
            this.workflowGuid = workflowGuid;
        }

        internal string Guid()
        {
            return workflowGuid;
        }
    }

    /// <summary>
    /// Converts passwords between SecureString and string (the model also names it SecureStringConverter).
    /// </summary>
    public static class Converter
    {
        public static string SecurityStringToString(SecureString value)
        {
            // Null in gives null out, not an empty string; EncryptString in ConfigurationCommon
            // substitutes an empty string for it.
            if (value == null)
                return null;
            // The secret is copied into unmanaged Unicode memory. The finally zeroes and frees
            // that block even if building the string throws, so afterwards only the returned
            // managed string holds the text.
            IntPtr ptr = Marshal.SecureStringToGlobalAllocUnicode(value);
            try
            {
                return Marshal.PtrToStringUni(ptr);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(ptr);
            }
        }

        public static SecureString StringToSecurityString(string value)
        {
            SecureString result = new SecureString();
            // A null value gives an empty SecureString rather than an exception.
            foreach (char c in value ?? String.Empty)
                result.AppendChar(c);
            // Read-only, so any later AppendChar or Clear on the result throws
            // InvalidOperationException.
            result.MakeReadOnly();
            return result;
        }
    }

    public class Element
    {
        /// <summary>
        /// Only this assembly creates elements, and the private setters keep Name, Guid and
        /// GuidNode fixed afterwards.
        /// </summary>
        internal Element(string name, string guid, string guidNode)
        {
            Name = name;
            Guid = guid;
            GuidNode = guidNode;
        }

        public string Name { get; private set; }
        public string Guid { get; private set; }
        public string GuidNode { get; private set; }
    }

    public class ElementAccess
    {
        /// <summary>
        /// Pairs an access type with a role id and an element id. The values are fixed once this
        /// constructor sets them.
        /// </summary>
        internal ElementAccess(TypeAccess type, string guidRole, string guidElement)
        {
            Type = type;
            GuidRole = guidRole;
            GuidElement = guidElement;
        }

        internal ElementAccess(TypeAccess type, string guidRole, string guidElement, string elementName)
            : this(type, guidRole, guidElement)
        {
        }

        public string GuidRole { get; private set; }
        public string GuidElement { get; private set; }
        public TypeAccess Type { get; private set; }
    }

    public partial class Approvals
    {
        public IEnumerable<IApprove> MyPendingApprovals { get { throw new NotSupportedException(); } }
        public IEnumerable<IRequest> MyPendingRequests { get { throw new NotSupportedException(); } }
        public IEnumerable<IWorkflowInformation> MyRecentlyApproved { get { throw new NotSupportedException(); } }
        public IEnumerable<IWorkflowInformation> MyRecentlyRejected { get { throw new NotSupportedException(); } }
        public void Refresh() { throw new NotSupportedException(); }
    }

    public partial class AssignedRoles
    {
        public IEnumerable<Role> Roles { get { throw new NotSupportedException(); } }
        public void Assign(Role Role) { throw new NotSupportedException(); }
        public void Unassign(Role Role) { throw new NotSupportedException(); }
        public void Load() { throw new NotSupportedException(); }
    }
}
