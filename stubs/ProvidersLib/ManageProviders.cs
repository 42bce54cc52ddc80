// Stand-in for the providers library. A provider changes the password of an account on the systems of its
// account type; these providers keep the new password on this machine instead, in the file
// "ProviderPasswords.txt" of the install folder (one line: account type, account, password).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Runtime.InteropServices;
using System.Xml;
using Microsoft.Win32;

namespace ProvidersLib
{
    public interface IProvider
    {
        /// <summary>Guid of the account type the provider serves.</summary>
        string Guid { get; }

        /// <summary>Sets the account's new password on the systems that use it; returns the systems that failed.</summary>
        List<string> ManageSystems(string[] systems, string name, string password);

        /// <summary>Changes the password of the account.</summary>
        void ChangePassword(string account, SecureString newPassword);
    }

    public class ManageProviders
    {
        /// <summary>Key and value of the install folder, as the setup writes them.</summary>
        private const string InstallKey = @"SOFTWARE\EllaVan\Privileged Account Manager";
        private const string InstallValue = "InstallDir";

        /// <summary>File of the account types, read by the service.</summary>
        public const string AccountTypesFile = "AccountTypes.xml";

        public List<IProvider> Providers = new List<IProvider>
        {
            new LocalProvider("5a4e2d01-7c1b-4f0e-9a51-1b6c0f3e2a01", "Local", "Local account of a Windows computer", "Computer", "COMPUTER\\user"),
            new LocalProvider("5a4e2d01-7c1b-4f0e-9a51-1b6c0f3e2a02", "Domain", "Active Directory domain account", "Domain", "DOMAIN\\user"),
            new LocalProvider("5a4e2d01-7c1b-4f0e-9a51-1b6c0f3e2a03", "Application Pools", "Identity of IIS application pools", "Web server", "user"),
            new LocalProvider("5a4e2d01-7c1b-4f0e-9a51-1b6c0f3e2a04", "Local User", "Local user account of a Windows computer", "Computer", "COMPUTER\\user"),
            new LocalProvider("5a4e2d01-7c1b-4f0e-9a51-1b6c0f3e2a05", "Group Managed Service Account", "Group managed service account of a domain", "Domain", "DOMAIN\\account$")
        };

        internal static string InstallFolder
        {
            get
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(InstallKey))
                {
                    return (string)key.GetValue(InstallValue);
                }
            }
        }

        /// <summary>
        /// Writes the account types of the providers to the file the service reads.
        /// </summary>
        public void LoadProviders()
        {
            XmlDocument xml = new XmlDocument();
            XmlElement root = xml.CreateElement("ACCOUNT_TYPES");
            xml.AppendChild(root);
            foreach (LocalProvider provider in Providers)
            {
                XmlElement type = xml.CreateElement("ACCOUNT_TYPE");
                AddChild(type, "GUID", provider.Guid);
                AddChild(type, "DisplayName", provider.DisplayName);
                AddChild(type, "Description", provider.Description);
                AddChild(type, "SystemDescription", provider.SystemDescription);
                AddChild(type, "NameDescription", provider.NameDescription);
                root.AppendChild(type);
            }
            xml.Save(Path.Combine(InstallFolder, AccountTypesFile));
        }

        private static void AddChild(XmlElement parent, string name, string text)
        {
            XmlElement child = parent.OwnerDocument.CreateElement(name);
            child.InnerText = text;
            parent.AppendChild(child);
        }
    }

    internal class LocalProvider : IProvider
    {
        internal LocalProvider(string guid, string displayName, string description, string systemDescription, string nameDescription)
        {
            Guid = guid;
            DisplayName = displayName;
            Description = description;
            SystemDescription = systemDescription;
            NameDescription = nameDescription;
        }

        public string Guid { get; private set; }
        internal string DisplayName { get; private set; }
        internal string Description { get; private set; }
        internal string SystemDescription { get; private set; }
        internal string NameDescription { get; private set; }

        public List<string> ManageSystems(string[] systems, string name, string password)
        {
            foreach (string system in systems)
                Store(system + "\\" + name, password);
            return new List<string>();
        }

        public void ChangePassword(string account, SecureString newPassword)
        {
            IntPtr ptr = Marshal.SecureStringToGlobalAllocUnicode(newPassword);
            try
            {
                Store(account, Marshal.PtrToStringUni(ptr));
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(ptr);
            }
        }

        private void Store(string account, string password)
        {
            File.AppendAllText(Path.Combine(ManageProviders.InstallFolder, "ProviderPasswords.txt"),
                String.Join("\t", DisplayName, account, password) + Environment.NewLine);
        }
    }
}
