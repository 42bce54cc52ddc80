/*
 * Collects administrator accounts and grants each of them a predefined administrator role through
 * the privileged account manager. DatabaseConfiger starts from an optional account given to the
 * constructor. AddSystemAdministrators first appends accounts found on this machine to that same
 * list, read through Active Directory on a domain controller and otherwise from the local
 * Administrators group. It then assigns the role to every entry. The shared users list is the only
 * state passed between the two steps, so their order decides which accounts receive the role.
 * Lookup failures are traced rather than thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;

using EllaVanLib;
using System.Diagnostics;

namespace ProvidersTool
{
    public partial class DatabaseConfiger
    {
        #region Public members

        public DatabaseConfiger(string user)
        {
            users = new List<string>();
            if (!String.IsNullOrEmpty(user))
            {
                users.Add(user);
            }

            privilegedAccountManager = new QuasaVan.EllaVanPrivilegedAccountManager(System.Environment.UserDomainName + @"\" + System.Environment.UserName);
        }

        public void AddSystemAdministrators()
        {     
            // Must run first: it appends discovered accounts to this.users, which the next call
            // then walks.
            AddServerAdministratorsToLocalSecGroup(this.users);
            AddUsersToPredefinedADRoles(this.users);
        }
     
        #endregion

        #region Private members

        /// <summary>
        /// Each account is handled on its own, so a failure for one is traced and the loop goes on
        /// with the next.
        /// </summary>
        private void AddUsersToPredefinedADRoles(List<string> usersToAdd)
        {
            // Resolved once before the loop and outside any try, so a failure here leaves the
            // method before any account is processed.
            string administratorRole = GetAdministratorRoleId();

            foreach (string user in usersToAdd)
            {
                try
                {
                    Trace.TraceInformation(user, usersToAdd);
                    privilegedAccountManager.AddTrustee(user, trusteeDescription, administratorRole);
                }
                catch (Exception ex)
                {
                    Trace.TraceError("error occurred while trying to add access to the predefined accounts from local security group: {0}", ex.Message);
                }
            }
        }

        /// <summary>
        /// Picks the first root role whose name equals the administrator role name from the
        /// resource strings and returns its Guid.
        /// </summary>
        private string GetAdministratorRoleId()
        {
            List<QuasaVan.Role> predefinedRoles = privilegedAccountManager.GetRootRoles();
            QuasaVan.Role role = predefinedRoles.FirstOrDefault(predefinedRole => predefinedRole.Name == ResourceStrings.GetAdministratorRoleName());
            return role.Guid;
        }

        private void AddServerAdministratorsToLocalSecGroup(List<string> usersToAdd)
        {
            // Stays null when the computer is not in a domain, which sends control straight to the
            // local group branch below.
            Domain currentDomain = null;
            try
            {
                currentDomain = System.DirectoryServices.ActiveDirectory.Domain.GetComputerDomain();
            }
            catch (ActiveDirectoryObjectNotFoundException)
            {
                // not joined to a domain: the local group below
            }

            if (currentDomain != null && !String.IsNullOrEmpty(System.Environment.UserDomainName))
            {
                List<string> DCList = new List<string>();
                // Fills DCList with the domain controller names for the current user's domain.
                AD_Utils.GetDCList_New(System.Environment.UserDomainName, DCList);

                for (int i=0; i< DCList.Count; i++)
                {
                    // Strips the domain suffix so the entry can be compared with the short machine
                    // name. For example, SRV1.ENTERPRISEDOMAIN.<domain> becomes SRV1, which
                    // matches only when this computer is itself one of the listed domain
                    // controllers.
                    if (DCList[i].Replace(".ENTERPRISEDOMAIN." + currentDomain.ToString(), String.Empty) == System.Environment.MachineName)
                    {
                        string DName = String.Empty;
                        string forestRoot = String.Empty;

                        AD_Utils.GetDomainParameters(currentDomain.ToString(), ref DName, ref forestRoot);
                        // Binds with the WinNT provider at the forest root returned by
                        // GetDomainParameters.
                        String winNTPath = String.Format("WinNT://{0}", forestRoot);
                        try
                        {
                            DirectoryEntry rootEntry = new DirectoryEntry(winNTPath);
                            foreach (DirectoryEntry internalRootEntry in rootEntry.Children)
                            {
                                if (internalRootEntry.Name == ComputerObjectName)
                                {
                                    foreach (DirectoryEntry rootDomianEntry in internalRootEntry.Children)
                                    {
                                        if (rootDomianEntry.Name == System.Environment.MachineName &&
                                            rootDomianEntry.SchemaClassName.ToLower() == ComputerType)
                                        {
                                            // The return skips the local group fallback. If the
                                            // loops end without a match, control falls through to
                                            // that fallback instead.
                                            GetDomainMembersOrAddToGroup(rootDomianEntry, usersToAdd);
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // The error is only traced, and control continues on to the local
                            // Administrators group.
                            Trace.TraceError("Failed to get members of the system administrators group: {0}", ex.ToString());
                        }
                    }
                }
            }

            // the group was not found in AD, get a local group
            string localGroupPath = String.Format("WinNT://{0}/Administrators,group", System.Environment.MachineName);
            try
            {
                // Reads the members of this machine's local Administrators group; this also runs
                // when the domain controller path found nothing or failed.
                DirectoryEntry localGroupEntry = new DirectoryEntry(localGroupPath);
                AddGroupMembers(localGroupEntry, usersToAdd);
                localGroupEntry.Dispose();
            }
            catch (Exception ex)
            {
                Trace.TraceError("Failed to get members of the system administrators group: {0}", ex.ToString());
            }
        }

        /// <summary>
        /// Enumerates the group's members through Invoke and adds the resolved account name of each
        /// user or computer member, skipping other classes such as nested groups. Names are
        /// lowercased before the duplicate check. The account given to the constructor is kept as
        /// typed, so it is compared in its original case.
        /// </summary>
        private void AddGroupMembers(DirectoryEntry group, List<string> members)
        {
            foreach (object member in (IEnumerable)group.Invoke(MembersPropertyName, null))
            {
                DirectoryEntry childEntry = new DirectoryEntry(member);
                
                if (childEntry.SchemaClassName.ToLower() == UserType)
                {
                    string accountName = GetAccountNameFromDirectoryEntry(childEntry).ToLower();
                    
                    if (!String.IsNullOrEmpty(accountName) && !members.Contains(accountName))
                    {
                            members.Add(accountName);
                    }
                }
                else if (childEntry.SchemaClassName.ToLower() == ComputerType)
                {
                    string accountName = GetAccountNameFromDirectoryEntry(childEntry).ToLower();

                    if (!String.IsNullOrEmpty(accountName) && !members.Contains(accountName))
                    {
                        members.Add(accountName);
                    }
                }
                childEntry.Dispose();
            }
        }

        /// <summary>
        /// Adds only the computer entry's own account name to the list, and does nothing for any
        /// other schema class.
        /// </summary>
        private void GetDomainMembersOrAddToGroup(DirectoryEntry groupMember, List<string> members)
        {
            string accName = String.Empty;
            if (groupMember.SchemaClassName.ToLower() == ComputerType)
            {
                accName = GetAccountNameFromDirectoryEntry(groupMember).ToLower();

                if (!String.IsNullOrEmpty(accName) && !members.Contains(accName))
                {
                    members.Add(accName);
                }
            }
        }

        /// <summary>
        /// Reads the first objectSid value as bytes, converts it to SID text and resolves that to a
        /// logon name. Any failure is traced and yields an empty string, which every caller treats
        /// as nothing to add.
        /// </summary>
        private string GetAccountNameFromDirectoryEntry(DirectoryEntry groupMember)
        {
            string accountName;
            try
            {
                Byte[] buffer = (Byte[])groupMember.Properties["objectSid"][0];
                string sid = AD_Utils.GetSidString(buffer);

                accountName = AD_Utils.GetLogonNameFromSID(sid);
            }
            catch (Exception ex)
            {
                Trace.TraceError("Cannot get accounts from members of group {0}: {1}", groupMember.Name, ex.ToString());

                accountName = String.Empty;
            }

            return accountName;
        }

        #endregion

        #region Private variables

        /// <summary>
        /// Initialised before the constructor body runs, and used as the description for each
        /// trustee added.
        /// </summary>
        private string trusteeDescription = ResourceStrings.GetTrusteeDescription();
        /// <summary>
        /// Starts with the constructor account and grows as group members are found. It is shared
        /// by both steps of AddSystemAdministrators.
        /// </summary>
        private List<string> users;
        private QuasaVan.EllaVanPrivilegedAccountManager privilegedAccountManager;

        #endregion
    }
}
