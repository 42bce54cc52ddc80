/*
 * Stores and reads folders, accounts, roles, trustees, password settings, automatic password
 * change settings, managed systems, audit entries and scheduled tasks in SQL Server, and tracks
 * the state of a discovery run. Most methods open their own SqlConnection from a lazily built
 * connection string, fill a resource query template through String.Format with the quoting helpers
 * near the end, run it and release the connection; on failure they release it, log through
 * LogWriter and rethrow. Loaders build BelveVex objects from reader columns, and several save and
 * checkout methods then record follow-up tasks. Discovery methods share one static connection and
 * run ID, so they only work between CreateProcessTask and ClearProcessTask.
 */
using System;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using BelveVex;
using System.Collections.Generic;
using System.Security;
using UserAccount = BelveVex.AdminUser;

namespace QuasaVan
{
    /// <summary>
    /// Class for working with database
    /// </summary>
    static class DataBaseManager
    {
        /// <summary>
        /// SQL Connection to database
        /// </summary>
        private static SqlConnection sqlConnection;

        /// <summary>
        /// Unique ID of discovery operation
        /// </summary>
        private static string uniqueID = String.Empty;

        /// <summary>
        /// Name of database server
        /// </summary>
        private static string serverString = String.Empty;

        private static string serverName = String.Empty;

        /// <summary>
        /// SQL connection settings string
        /// </summary>
        private static string sqlConnectionString = String.Empty;

        /// <summary>
        /// Writes Folder object to database
        /// </summary>
        /// <param name="folderObject">Folder object</param>
        /// <param name="updateObject">
        /// <para>Set to True if you need to update folder in database</para>
        /// <para>Set to False if you need to create new folder in database</para>
        /// </param>
        internal static void SaveFolder(BelveVex.Folder folderObject, bool updateObject)
        {
            // Turns every optional reference of the folder into a ready-made SQL literal first,
            // then fills either the create or the update template with 21 arguments in one fixed
            // order and runs the resulting text as a single command.
            string parentGUID, adGUID, rolesGuid, passwordsGuid;
            // Each call gets a fresh connection; the connection string behind it is built on first
            // use by GetConnectionString and reused afterwards.
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            try
            {
                SQL_Connection.Open();
                // A null reference becomes an empty argument, anything else a quoted GUID from
                // SetStringWithQuotes; for example a folder with no parent sends nothing in the
                // parent slot, while a parent whose GUID is abc sends 'abc' with the quotes
                // included.
                parentGUID = (folderObject.ParentFolder == null) ? String.Empty : SetStringWithQuotes(folderObject.ParentFolder.Guid);
                adGUID = (folderObject.AutomatedDiscovery == null) ? String.Empty : SetStringWithQuotes(folderObject.AutomatedDiscovery.Guid());
                rolesGuid = (folderObject.AssignedRoles == null) ? String.Empty : SetStringWithQuotes(folderObject.AssignedRoles.Guid());
                passwordsGuid = (folderObject.PasswordSettings == null) ? String.Empty : SetStringWithQuotes(folderObject.PasswordSettings.Guid);

                string acGuid, scheduleGuid, wfGuid, passGuid;
                // The management account, schedule, workflow and pass-through references follow
                // the same null-to-empty rule as the GUIDs above.
                acGuid = (folderObject.ManagmentAccount == null) ? String.Empty : SetStringWithQuotes(folderObject.ManagmentAccount.Guid());
                scheduleGuid = (folderObject.Schedule == null) ? String.Empty : SetStringWithQuotes(folderObject.Schedule.Guid);
                wfGuid = (folderObject.Workflow == null) ? String.Empty : SetStringWithQuotes(folderObject.Workflow.Guid());
                passGuid = (folderObject.PassThroughAuthentication == null) ? String.Empty : SetStringWithQuotes(folderObject.PassThroughAuthentication.Guid());

                string acDay, acType;
                // AutomaticallyChangePassword is read here without a null test, so every folder
                // passed in must carry it; Day goes as its plain number and Type as the integer
                // value of its enum.
                acDay = folderObject.AutomaticallyChangePassword.Day.ToString();
                acType = ((int)folderObject.AutomaticallyChangePassword.Type).ToString();

                string query = String.Empty;
                // Both branches pass the same argument list and differ only in the resource
                // template, so SP_UPDATEFOLDER and SP_CREATEFOLDER must keep the same placeholder
                // order.
                if (updateObject)   // Update existed organizational unit
                {
                    // Placeholders: {0} folder GUID quoted, {1} name escaped but not wrapped, so
                    // the template supplies its quotes, {2} parent, {3} discovery flag, {4}
                    // discovery GUID, {5} role inheritance flag, {6} roles, {7} password
                    // maintenance inheritance flag, {8} check-in behavior number, {9} the constant
                    // 1, {10} checkout limit flag, {11} checkout duration, {12} password settings,
                    // {13}-{16} the four linked GUIDs, {17} automatic change flag, {18} change
                    // time, {19} day, {20} type.
                    query = String.Format(Properties.Resources.SP_UPDATEFOLDER, SetStringWithQuotes(folderObject.Guid), SetStringWithQuotesQ(folderObject.Name),
                        parentGUID, SetBooleanString(folderObject.AutomatedDiscoveryEnabled), adGUID, SetBooleanString(folderObject.RolesInherittanceEnabled), rolesGuid,
                        SetBooleanString(folderObject.PasswordMaintenanceInheritanceEnabled), ((int)folderObject.CheckinBehavior).ToString(), 1.ToString(),
                        SetBooleanString(folderObject.MaximumPasswordCheckoutDurationEnabled), folderObject.MaximumPasswordCheckoutDuration.ToString(), passwordsGuid,
                        acGuid, scheduleGuid, wfGuid, passGuid, SetBooleanString(folderObject.AutomaticallyChangePassword.Enabled), 
                        folderObject.AutomaticallyChangePassword.ChangeTime.ToString(), acDay, acType);
                }
                else               // Create new organizational unit
                {
                    query = String.Format(Properties.Resources.SP_CREATEFOLDER, SetStringWithQuotes(folderObject.Guid), SetStringWithQuotesQ(folderObject.Name),
                        parentGUID, SetBooleanString(folderObject.AutomatedDiscoveryEnabled), adGUID, SetBooleanString(folderObject.RolesInherittanceEnabled), rolesGuid,
                        SetBooleanString(folderObject.PasswordMaintenanceInheritanceEnabled), ((int)folderObject.CheckinBehavior).ToString(),
                        1.ToString(), SetBooleanString(folderObject.MaximumPasswordCheckoutDurationEnabled), folderObject.MaximumPasswordCheckoutDuration.ToString(),
                        passwordsGuid, acGuid, scheduleGuid, wfGuid, passGuid, SetBooleanString(folderObject.AutomaticallyChangePassword.Enabled), folderObject.AutomaticallyChangePassword.ChangeTime.ToString(),
                        acDay, acType);
                }

                // The statement is sent as plain text with no SqlParameter objects, so each value
                // must already be quoted and escaped by the helpers before it reaches this point.
                SqlCommand Transaction_Command = new SqlCommand(query, SQL_Connection);   // Update database
                Transaction_Command.ExecuteNonQuery();                                      // Execute sql command
                Transaction_Command = null;                                                        // SQL Command free

                // Close and Dispose appear again in the catch block; calling Close on a connection
                // that never opened, or Dispose a second time, has no effect, so the failure path
                // can release it unconditionally.
                SQL_Connection.Close();                 // Close SQL connection
                SQL_Connection.Dispose();               // destroy SQL connection
            }
            catch (Exception ex)
            {
                // Reached whether Open, the template formatting or ExecuteNonQuery failed; the
                // connection is released first, then the message and stack trace are logged with
                // the folder error resource and the same exception object is thrown on.
                SqlCommand Transaction_Command = null;                                                        // SQL Command free
                SQL_Connection.Close();         // Close SQL connection
                SQL_Connection.Dispose();       // Dispose
                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_FOLDER, ex.Message, ex.StackTrace));      // Log information about error
                throw ex;
            }
        }

        /// <summary>
        /// Returns collection of Folder objects, which have Parent folder data equal folderObject.Guid
        /// </summary>
        /// <param name="folderObject">Folder object</param>
        /// <returns>Collection of child folders</returns>
        internal static IEnumerable<BelveVex.Folder> GetChildFolders(BelveVex.Folder folderObject, UserAccount userAccount)
        {
            // Returns one Folder per row of SP_SELECTCHILDFOLDERS, each built only from its
            // folder_guid and the caller's userAccount; the list is filled completely before the
            // connection closes, so the caller can enumerate it afterwards without an open
            // connection.
            List<BelveVex.Folder> foldersList;                                                    // Lists for storing objects from database          
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            SqlCommand Transaction_Command;                                                           // Command to database
            SqlDataReader Data_Reader = null;                                                      // Objects for storing readed data
            try
            {
                SQL_Connection.Open();                                                      // Open SqlConnection
                // Create lists
                foldersList = new List<BelveVex.Folder>();

                // A null parent sends an empty argument instead of a quoted GUID; the rows that
                // selects are decided by the template.
                string query = String.Format(Properties.Resources.SP_SELECTCHILDFOLDERS, (folderObject != null) ? SetStringWithQuotes(folderObject.Guid) : String.Empty);
                Transaction_Command = new SqlCommand(query, SQL_Connection);       // Create new sql command
                Data_Reader = Transaction_Command.ExecuteReader();                  // Execute sql command and return data reader

                // Rows are added in the order the query returns them; no rows gives an empty list,
                // not null.
                while (Data_Reader.Read())                                              // Add all readed values to list
                {
                    foldersList.Add(new BelveVex.Folder(Data_Reader["folder_guid"].ToString(), userAccount));
                }

                Transaction_Command = null;                                                            // SQL Command free

                // The reader is closed before its connection, because an open SqlDataReader keeps
                // the connection busy until it is closed.
                if (Data_Reader != null)                                                    // Close Data reader
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();                                                     // Close SqlConnection
                SQL_Connection.Dispose();                                                   // Destroy SqlConnection

                return foldersList;                                                         // Return list
            }
            catch (Exception ex)
            {
                // Data_Reader starts as null, so the test below skips closing it when the failure
                // happened before ExecuteReader returned.
                Transaction_Command = null;                                                            // SQL Command free

                if (Data_Reader != null)                                                    // Close Data reader
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();                                                     // Close SQL connection
                SQL_Connection.Dispose();                                                   // Destroy SqlConnection
                // Log and throw exception
                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_CHILDFOLDER, ex.Message, ex.StackTrace));      // Log information about error
                throw ex;
            }
        }

        /// <summary>
        /// Returns Folder object by it's guid
        /// </summary>
        /// <param name="guid">Folder guid</param>
        internal static BelveVex.Folder LoadFolderByGuid(string guid, UserAccount userAccount)
        {
            // Loads one folder in two stages: its own row through SP_GETFOLDER, then its automatic
            // password change settings through LoadAccountAutomaticalChangePassword, which runs
            // its own query.
            SqlCommand Transaction_Command;                                                           // Command to database
            BelveVex.Folder folder;
            string query;

            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            SqlDataReader Data_Reader = null;                                                      // Objects for storing readed data
            try
            {
                SQL_Connection.Open();                                                      // Open SqlConnection
                // The object is created from the requested GUID before the query runs, so when no
                // row matches, it is returned as the constructor built it, without
                // AssignLoadedValues having been called.
                folder = new BelveVex.Folder(guid, userAccount);

                query = String.Format(Properties.Resources.SP_GETFOLDER, SetStringWithQuotes(guid));                // Create SELECT query with WHERE key

                Transaction_Command = new SqlCommand(query, SQL_Connection);       // Create new sql command
                // SingleRow tells the provider that only the first row of the result is expected.
                Data_Reader = Transaction_Command.ExecuteReader(CommandBehavior.SingleRow);                // Execute sql command and return data reader

                while (Data_Reader.Read())                                              // Set folder parameters from database
                {
                    // AssignLoadedValues takes its values by position: GUID, name, four flags
                    // through IsValueTrue, the checkout duration and the check-in behavior as
                    // integers, then folder_guid a second time and the parent and linked GUIDs as
                    // raw strings without quotes. A NULL in either integer column makes
                    // Convert.ToInt32 throw, which ends in the catch block below.
                    folder.AssignLoadedValues(
                        Data_Reader["folder_guid"].ToString(),
                        Data_Reader["folder_name"].ToString(),
                        IsValueTrue(Data_Reader["folder_ad_enable"].ToString()),
                        IsValueTrue(Data_Reader["folder_roleinher"].ToString()),
                        IsValueTrue(Data_Reader["folder_update_guid"].ToString()),
                        IsValueTrue(Data_Reader["folder_undock_enable"].ToString()),
                        Convert.ToInt32(Data_Reader["folder_undock_duration"]),
                        Convert.ToInt32(Data_Reader["folder_chek_behavior"]),
                        Data_Reader["folder_guid"].ToString(),
                        Data_Reader["folder_parentguid"].ToString(),
                        Data_Reader["folder_ad_guid"].ToString(),
                        Data_Reader["folder_roles_guid"].ToString(),
                        Data_Reader["folder_pass_guid"].ToString(),
                        Data_Reader["folder_manage_guid"].ToString(),
                        Data_Reader["folder_schedule_guid"].ToString(),
                        Data_Reader["folder_workflow_guid"].ToString(),
                        Data_Reader["folder_passthrough_guid"].ToString());
                }

                Transaction_Command = null;                                                            // SQL Command free

                if (Data_Reader != null)                                                    // Close Data reader
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();                                                     // Close SqlConnection
                SQL_Connection.Dispose();                                                   // Destroy SqlConnection

                SQL_Connection = new SqlConnection(GetConnectionString());
                SQL_Connection.Open();

                // The settings are fetched by the folder's GUID after the first connection has
                // closed; with no settings row the helper returns null, so
                // AutomaticallyChangePassword ends up null for such a folder.
                folder.AutomaticallyChangePassword = LoadAccountAutomaticalChangePassword(folder.Guid, userAccount);
                
                Transaction_Command = null;                                                            // SQL Command free

                if (Data_Reader != null)                                                    // Close Data reader
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();                                                     // Close SqlConnection
                SQL_Connection.Dispose();                                                   // Destroy SqlConnection

                return folder;                                                              // Return Folder object
            }
            catch (Exception ex)
            {
                // Shared failure path for both stages: whichever connection is current is
                // released, the reader is closed if it was created, and the error is logged as a
                // folder load error before being thrown on.
                Transaction_Command = null;                                                           // SQL Command free

                if (Data_Reader != null)                                                    // Close Data reader
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();                                                     // Close SqlConnection
                SQL_Connection.Dispose();                                                   // Destroy SqlConnection

                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_FOLDERLOAD, ex.Message, ex.StackTrace));      // Log information about error
                throw ex;
            }
        }

        /// <summary>
        /// Deletes folder from database
        /// </summary>
        /// <param name="folderObject"> folder object</param>
        internal static void DeleteFolder(BelveVex.Folder folderObject)
        {
            // folderObject must be non-null; its Guid is read inside the try block, so a null
            // argument is logged as a folder deletion error and rethrown.
            SqlCommand Transaction_Command;
            string query;
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            try
            {
                SQL_Connection.Open();
                // The folder is identified only by its quoted GUID; SP_DELETEFOLDER gets no other
                // argument.
                query = String.Format(Properties.Resources.SP_DELETEFOLDER, SetStringWithQuotes(folderObject.Guid));
                Transaction_Command = new SqlCommand(query, SQL_Connection);                 // Create new sql command
                Transaction_Command.ExecuteNonQuery();     // Execute sql command
                Transaction_Command = null;                                                        // SQL Command
                SQL_Connection.Close();                     // Close Connection
                SQL_Connection.Dispose();                   // Destroy SQL Connection
            }
            catch (Exception ex)
            {
                // The connection is released even when Open itself failed, then the error is
                // logged with the deletion resource and rethrown.
                Transaction_Command = null;                 // Free SQL command
                SQL_Connection.Close();                     // Close Connection
                SQL_Connection.Dispose();                   // Destroy SQL Connection

                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_FOLDERDELET, ex.Message, ex.StackTrace)); // Log information about error
                throw ex;
            }
        }

        /// <summary>
        /// Writes account object to database
        /// </summary>
        /// <param name="accountObject">account</param>
        /// <param name="updateObject">
        /// <para>Set to True if you need to update account in database</para>
        /// <para>Set to False if you need to create new account in database</para>
        /// </param>
        internal static void SaveAccount(BelveVex.Account accountObject, bool updateObject)
        {
            // Saves an account in three stages: the freeware limit check, the create or update
            // statement, and then task bookkeeping for accounts that carry automatic password
            // change settings.
            string parentGUID, rolesGuid, passwordsGuid;            // Parents and other containers GUIDs
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            // GetAccountCount and the licence check run before the try block, so a failure there,
            // and the limit exception itself, reach the caller without the account error being
            // logged.
            int accountCount = GetAccountCount();
            QuasaVan.License license = new QuasaVan.License();
            // Only new accounts are limited: under a freeware licence, with 49 stored accounts a
            // create passes and makes 50, while with 50 stored the next create throws; updates of
            // existing accounts pass at any count.
            if (accountCount >= 50 && license.isFreeware && !updateObject)
            {
                throw new Exception(Properties.Resources.STR_ERR_FREEWARELIMIT);
            }

            SqlCommand Transaction_Command;
            try
            {
                SQL_Connection.Open();                                                          // Connect to database
                // Same null-to-empty rule as in SaveFolder: a missing parent, role set or password
                // settings sends an empty argument, a present one its quoted GUID.
                parentGUID = (accountObject.ParentFolder == null) ? String.Empty : SetStringWithQuotes(accountObject.ParentFolder.Guid);
                rolesGuid = (accountObject.AssignedRoles == null) ? String.Empty : SetStringWithQuotes(accountObject.AssignedRoles.Guid());
                passwordsGuid = (accountObject.PasswordSettings == null) ? String.Empty : SetStringWithQuotes(accountObject.PasswordSettings.Guid);

                string acGuid, scheduleGuid, wfGuid, passGuid;
                // The four linked references follow the same rule; ManagmentAccount, Workflow and
                // PassThroughAuthentication expose Guid as a method, Schedule as a property.
                acGuid = (accountObject.ManagmentAccount == null) ? String.Empty : SetStringWithQuotes(accountObject.ManagmentAccount.Guid());
                scheduleGuid = (accountObject.Schedule == null) ? String.Empty : SetStringWithQuotes(accountObject.Schedule.Guid);
                wfGuid = (accountObject.Workflow == null) ? String.Empty : SetStringWithQuotes(accountObject.Workflow.Guid());
                passGuid = (accountObject.PassThroughAuthentication == null) ? String.Empty : SetStringWithQuotes(accountObject.PassThroughAuthentication.Guid());

                string acDay, acType;
                // Day and Type are read unconditionally, so AutomaticallyChangePassword must be
                // non-null by this point even though a null test follows after the save.
                acDay = (accountObject.AutomaticallyChangePassword.Day).ToString();
                acType = ((int)accountObject.AutomaticallyChangePassword.Type).ToString();

                string query;

                // Placeholders for both templates: {0} GUID, {1} name escaped but unwrapped, {2}
                // account type, {3} parent, {4} checked-out flag, {5} manager e-mail, {6}
                // description escaped but unwrapped, {7} role inheritance flag, {8} roles, {9}
                // password maintenance inheritance flag, {10} check-in behavior, {11} the constant
                // 1, {12} checkout limit flag, {13} duration, {14} password settings, {15}-{18}
                // linked GUIDs, {19} automatic change flag, {20} change time, {21} day, {22} type.
                if (updateObject)   // Update existing account
                {
                    query = String.Format(Properties.Resources.SP_UPDATEACCOUNT, SetStringWithQuotes(accountObject.Guid), SetStringWithQuotesQ(accountObject.Name),
                        SetStringWithQuotes(accountObject.AccountType), parentGUID, SetBooleanString(accountObject.IsCheckedOut), SetStringWithQuotes(accountObject.ManagerEMail),
                        SetStringWithQuotesQ(accountObject.Description), SetBooleanString(accountObject.RolesInherititanceEnable), rolesGuid, SetBooleanString(accountObject.PasswordMaintenanceInheritanceEnabled),
                        ((int)accountObject.CheckinBehavior).ToString(), 1.ToString(), SetBooleanString(accountObject.MaximumPasswordCheckoutDurationEnabled),
                        accountObject.MaximumPasswordCheckoutDuration.ToString(), passwordsGuid, acGuid, scheduleGuid, wfGuid, passGuid, SetBooleanString(accountObject.AutomaticallyChangePassword.Enabled), accountObject.AutomaticallyChangePassword.ChangeTime.ToString(), acDay, acType);
                }
                else                // Create new account
                {
                    query = String.Format(Properties.Resources.SP_CREATEACCOUNT, SetStringWithQuotes(accountObject.Guid), SetStringWithQuotesQ(accountObject.Name),
                        SetStringWithQuotes(accountObject.AccountType), parentGUID, SetBooleanString(accountObject.IsCheckedOut), SetStringWithQuotes(accountObject.ManagerEMail),
                        SetStringWithQuotesQ(accountObject.Description), SetBooleanString(accountObject.RolesInherititanceEnable), rolesGuid, SetBooleanString(accountObject.PasswordMaintenanceInheritanceEnabled),
                        ((int)accountObject.CheckinBehavior).ToString(), 1.ToString(), SetBooleanString(accountObject.MaximumPasswordCheckoutDurationEnabled),
                        accountObject.MaximumPasswordCheckoutDuration.ToString(), passwordsGuid, acGuid, scheduleGuid, wfGuid, passGuid, SetBooleanString(accountObject.AutomaticallyChangePassword.Enabled), accountObject.AutomaticallyChangePassword.ChangeTime.ToString(), acDay, acType);
                }

                Transaction_Command = new SqlCommand(query, SQL_Connection);                   // Create new sql command
                Transaction_Command.ExecuteNonQuery();                                                 // Execute sql command
                Transaction_Command = null;
                // The connection is released before the task calls below, each of which opens and
                // closes a connection of its own.
                SQL_Connection.Close();                                                          // Close connection
                SQL_Connection.Dispose();                                                        // Destroy connection

                // The account row is already written here, so a failure in the task calls below is
                // logged as an account error and rethrown even though the row itself stays saved.
                if (accountObject.AutomaticallyChangePassword != null)
                {
                    // Only an update touches the existing password task: UpdateDatabase writes the
                    // current UTC time into it and Changed is recorded as the reason.
                    if (updateObject)
                    {
                        UpdateUserActivity(accountObject.Guid, ManagedObjectType.Password, TaskReason.UpdateDatabase, TaskReason.Changed, DateTime.Now.ToUniversalTime());
                    }
                    // When automatic change is enabled, a new password task is added for the time
                    // from GetNextPasswordChangeTime; that value is already UTC, so the conversion
                    // inside SaveUserActivity leaves it unchanged.
                    if (accountObject.AutomaticallyChangePassword.Enabled)
                    {
                        SaveUserActivity(accountObject.Guid, ManagedObjectType.Password, GetNextPasswordChangeTime(accountObject.AutomaticallyChangePassword));
                    }
                }
            }
            catch (Exception ex)
            {
                // Dispose was already called on the success path before the task calls; closing
                // and disposing again here has no effect, so this path works for failures at any
                // stage.
                Transaction_Command = null;
                SQL_Connection.Close();                         // Close SqlConnection
                SQL_Connection.Dispose();                       // Destroy SqlConnection
                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_ACCOUNT, ex.Message, ex.StackTrace));      // Log information about error
                throw ex;
            }
        }

        /// <summary>
        /// Writes generic account object to database
        /// </summary>
        /// <param name="accountObject">account</param>
        /// <param name="updateObject">
        /// <para>Set to True if you need to update account in database</para>
        /// <para>Set to False if you need to create new account in database</para>
        /// </param>
        /// <param name="password">account password</param>
        internal static void SaveGenericAccount(BelveVex.Account accountObject, bool updateObject, string password)
        {
            // Same flow as SaveAccount, except that the password is the last template argument,
            // creation forces several fields to fixed values and no tasks are scheduled
            // afterwards.
            string parentGUID, rolesGuid, passwordsGuid; // Parents and other containers GUIDs
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            SqlCommand Transaction_Command;
            try
            {
                // Here the count and licence check sit inside the try block, so the freeware limit
                // exception is logged as an account error before it is rethrown, unlike in
                // SaveAccount. The limit is the same: creates stop once 50 accounts are stored.
                int accountCount = GetAccountCount();
                QuasaVan.License license = new QuasaVan.License();
                if (accountCount >= 50 && license.isFreeware && !updateObject)
                {
                    throw new Exception(Properties.Resources.STR_ERR_FREEWARELIMIT);
                }

                SQL_Connection.Open();                                                          // Connect to database

                parentGUID = (accountObject.ParentFolder == null) ? String.Empty : SetStringWithQuotes(accountObject.ParentFolder.Guid);
                rolesGuid = (accountObject.AssignedRoles == null) ? String.Empty : SetStringWithQuotes(accountObject.AssignedRoles.Guid());
                passwordsGuid = (accountObject.PasswordSettings == null) ? String.Empty : SetStringWithQuotes(accountObject.PasswordSettings.Guid);

                string acGuid, scheduleGuid, wfGuid, passGuid;
                acGuid = (accountObject.ManagmentAccount == null) ? String.Empty : SetStringWithQuotes(accountObject.ManagmentAccount.Guid());
                scheduleGuid = (accountObject.Schedule == null) ? String.Empty : SetStringWithQuotes(accountObject.Schedule.Guid);
                wfGuid = (accountObject.Workflow == null) ? String.Empty : SetStringWithQuotes(accountObject.Workflow.Guid());
                passGuid = (accountObject.PassThroughAuthentication == null) ? String.Empty : SetStringWithQuotes(accountObject.PassThroughAuthentication.Guid());

                // Read unconditionally like in SaveAccount; only the create branch sends these two
                // values.
                string acDay = (accountObject.AutomaticallyChangePassword.Day).ToString();
                string acType = ((int)accountObject.AutomaticallyChangePassword.Type).ToString();

                string query = String.Empty;

                // The update template takes 20 arguments: {0}-{18} in the same order as
                // SaveAccount's first 19, then the password escaped but not wrapped in quotes as
                // {19}; the automatic change settings are not sent.
                if (updateObject)   // Update existing account
                {
                    query = String.Format(Properties.Resources.SP_UPDATEGENERICACCOUNT, SetStringWithQuotes(accountObject.Guid), SetStringWithQuotesQ(accountObject.Name),
                        SetStringWithQuotes(accountObject.AccountType), parentGUID, SetBooleanString(accountObject.IsCheckedOut), SetStringWithQuotes(accountObject.ManagerEMail),
                        SetStringWithQuotesQ(accountObject.Description), SetBooleanString(accountObject.RolesInherititanceEnable), rolesGuid, SetBooleanString(accountObject.PasswordMaintenanceInheritanceEnabled), ((int)accountObject.CheckinBehavior).ToString(), 1.ToString(), 
                        SetBooleanString(accountObject.MaximumPasswordCheckoutDurationEnabled),
                        accountObject.MaximumPasswordCheckoutDuration.ToString(), passwordsGuid, acGuid, scheduleGuid, wfGuid, passGuid, SetStringWithQuotesQ(password));
                }
                else                // Create new account
                {
                    // Creation does not copy every field: password maintenance inheritance is sent
                    // as '0', check-in behavior as 0 and the automatic change flag as '0' whatever
                    // the object holds; change time, day and type fill {20}-{22} and the unwrapped
                    // escaped password {23}.
                    query = String.Format(Properties.Resources.SP_CREATEGENERICACCOUNT, SetStringWithQuotes(accountObject.Guid), SetStringWithQuotesQ(accountObject.Name),
                        SetStringWithQuotes(accountObject.AccountType), parentGUID, SetBooleanString(accountObject.IsCheckedOut), SetStringWithQuotes(accountObject.ManagerEMail),
                        SetStringWithQuotesQ(accountObject.Description), SetBooleanString(accountObject.RolesInherititanceEnable), rolesGuid, SetBooleanString(false), 0.ToString(), 
                        1.ToString(), SetBooleanString(accountObject.MaximumPasswordCheckoutDurationEnabled),
                        accountObject.MaximumPasswordCheckoutDuration.ToString(), passwordsGuid, acGuid, scheduleGuid, wfGuid, passGuid, SetBooleanString(false),
                        accountObject.AutomaticallyChangePassword.ChangeTime.ToString(), acDay, acType, SetStringWithQuotesQ(password));
                }

                // The password travels inside the statement text as an escaped literal, together
                // with every other field.
                Transaction_Command = new SqlCommand(query, SQL_Connection);                   // Create new sql command
                Transaction_Command.ExecuteNonQuery();                                                 // Execute sql command
                Transaction_Command = null;                     
                SQL_Connection.Close();                                                          // Close connection
                SQL_Connection.Dispose();                                                        // Destroy connection
            }
            catch (Exception ex)
            {
                Transaction_Command = null;
                SQL_Connection.Close();                         // Destroy SqlConnection
                SQL_Connection.Dispose();                       // Destroy SqlConnection

                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_ACCOUNT, ex.Message, ex.StackTrace));      // Log information about error
                throw ex;
            }
        }

        /// <summary>
        /// Deletes account from database
        /// </summary>
        /// <param name="folderGuid">folder guid</param>
        /// <param name="accountGuid">account guid</param>
        /// <param name="useFolderGuid">account deletion mode</param>
        internal static void DeleteAccount(string folderGuid, string accountGuid, bool useFolderGuid)
        {
            // Deletes one account by GUID, optionally restricted to a folder; both values reach
            // the same template in the same two slots.
            SqlCommand Transaction_Command;
            string query = String.Empty;
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            try
            {
                SQL_Connection.Open();
                // With useFolderGuid false the folder slot receives an empty argument and
                // folderGuid is ignored; with true both are quoted, so folder abc and account xyz
                // send 'abc' and 'xyz'.
                if (useFolderGuid == false)
                {
                    query = String.Format(Properties.Resources.SP_DELETEACCOUNT, String.Empty, SetStringWithQuotes(accountGuid));
                }
                
                else
                {
                    query = String.Format(Properties.Resources.SP_DELETEACCOUNT, SetStringWithQuotes(folderGuid), SetStringWithQuotes(accountGuid));
                }
                
                Transaction_Command = new SqlCommand(query, SQL_Connection);                 // Create new sql command
                Transaction_Command.ExecuteNonQuery();     // Execute sql command
                Transaction_Command = null;
                SQL_Connection.Close();                    // Close Connection
                SQL_Connection.Dispose();                  // Destroy SQL Connection
            }
            catch (Exception ex)
            {
                // Released and logged with the account deletion resource before being thrown on.
                Transaction_Command = null;
                SQL_Connection.Close();                    // Close Connection
                SQL_Connection.Dispose();                  // Destroy SQL Connection
                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_ACCOUNTDELET, ex.Message, ex.StackTrace));     // Log information about error
                throw ex;
            }
        }

        /// <summary>
        /// Returns account count
        /// </summary>
        /// <returns></returns>
        internal static int GetAccountCount()
        {
            // Returns the single value of SP_GETACCOUNTCOUNT; SaveAccount and SaveGenericAccount
            // use it for the freeware limit of 50.
            SqlCommand Transaction_Command;                                                           // Command to database
            string query;

            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());

            try
            {
                SQL_Connection.Open();                                                      // Open SqlConnection
                query = Properties.Resources.SP_GETACCOUNTCOUNT;                            // Create SELECT query 

                Transaction_Command = new SqlCommand(query, SQL_Connection);       // Create new sql command
                // ExecuteScalar returns the first column of the first row as an object, which is
                // unboxed straight to int; a NULL, an empty result or a bigint column would make
                // this cast throw.
                Int32 count = (int)Transaction_Command.ExecuteScalar();                        // Return COUNT(*)
                Transaction_Command = null;

                SQL_Connection.Close();                                                     // Close SqlConnection
                SQL_Connection.Dispose();                                                   // Destroy SqlConnection

                return count;                                                               // Return account count
            }
            catch (Exception ex)
            {
                // Unlike the other methods, this failure path does not write to the log before
                // rethrowing.
                Transaction_Command = null;
                SQL_Connection.Close();                                                     // Close SqlConnection
                SQL_Connection.Dispose();                                                   // Destroy SqlConnection
                throw ex;
            }
        }

        /// <summary>
        /// Returns collection of Account objects found by name and account type
        /// </summary>
        /// <param name="name">account name</param>
        /// <param name="accountType">account type</param>
        /// <returns>Collection of accounts</returns>
        internal static List<BelveVex.Account> FindAccount(string name, string accountType, UserAccount userAccount)
        {
            // Looks accounts up by name and an optional type, returning Account objects built from
            // name, type, parent folder and GUID as stored.
            List<BelveVex.Account> Accounts_list;                               // Lists for storing objects from database
            string query;                                                                  // SQL queries
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            SqlCommand Transaction_Command;                                                           // Command to database
            SqlDataReader Data_Reader = null;                                                      // Objects for storing readed data
            try
            {
                SQL_Connection.Open();                                                      // Open SqlConnection
                Accounts_list = new List<BelveVex.Account>();                              // Create lists
                // Only a null type is left out as an empty argument; any other value, including an
                // empty string, is sent as a quoted literal.
                String type = accountType != null ? SetStringWithQuotes(accountType) : String.Empty;

                // The name is escaped but not wrapped, so SP_FINDACCOUNTNAME itself has to place
                // it inside quotes.
                query = String.Format(Properties.Resources.SP_FINDACCOUNTNAME, SetStringWithQuotesQ(name), type);
                Transaction_Command = new SqlCommand(query, SQL_Connection);       // Create new sql command
                Data_Reader = Transaction_Command.ExecuteReader();                                         // Execute sql command and return data reader

                while (Data_Reader.Read())                                              // Add all readed values to list
                {
                    // Each row also produces a Folder for the account's parent, built from
                    // account_parentid and the same userAccount.
                    Accounts_list.Add(new BelveVex.Account(
                        Data_Reader["account_name"].ToString(),
                        Data_Reader["account_type"].ToString(),
                        new BelveVex.Folder(Data_Reader["account_parentid"].ToString(), userAccount),
                        Data_Reader["account_guid"].ToString(),
                        userAccount)
                        );
                }

                // Reader and connection are released only after every row has been copied into the
                // list.
                Transaction_Command = null;                                                            // SQL Command free

                if (Data_Reader != null)                                                    // Close Data reader
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();                                                     // Close SqlConnection
                SQL_Connection.Dispose();                                                   // Dispose SqlConnection

                return Accounts_list;                                                       // Return list
            }
            catch (Exception ex)
            {
                Transaction_Command = null;

                if (Data_Reader != null)                                                    // Close Data reader
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();                                                     // Close SqlConnection
                SQL_Connection.Dispose();                                                   // Dispose SqlConnection

                // Log and throw exception
                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_ACCOUNTFIND, ex.Message, ex.StackTrace));      // Log information about error
                throw ex;
            }
        }

        internal static IEnumerable<BelveVex.Account> FindAccounts(string filter, Sort_By_Column sortColumn, Sort_Order sortType, string accountType, bool searchInSubTree, BelveVex.Folder currentFolder, UserAccount userAccount)
        {
            // Backs filtered, sorted account listings: filter, starting folder, sort column, sort
            // order, type and subtree flag fill the six placeholders of SP_FINDACCOUNT in that
            // order.
            List<BelveVex.Account> Accounts_list;                               // Lists for storing objects from database
            string query;                                                                  // SQL queries
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            SqlCommand Transaction_Command;                                                           // Command to database
            SqlDataReader Data_Reader = null;                                                      // Objects for storing readed data
            try
            {
                SQL_Connection.Open();                                                      // Open SqlConnection
                Accounts_list = new List<BelveVex.Account>();                              // Create lists

                // A null or empty type is left out as an empty argument, unlike FindAccount, which
                // quotes an empty string.
                String type = !String.IsNullOrEmpty(accountType) ? SetStringWithQuotes(accountType) : String.Empty;

                // A null folder sends an empty argument; otherwise the folder's quoted GUID.
                String folderGuid = (currentFolder != null) ? SetStringWithQuotes(currentFolder.Guid) : String.Empty;

                // Here the quotes around the filter are added in code: the filter it's becomes
                // 'it''s'. Sort column and order go as the integer values of their enums, and the
                // subtree flag as '0' or '1'.
                query = String.Format(Properties.Resources.SP_FINDACCOUNT, "'" + SetStringWithQuotesQ(filter) + "'", folderGuid, 
                    (int)sortColumn, (int)sortType, type, SetBooleanString(searchInSubTree));
                Transaction_Command = new SqlCommand(query, SQL_Connection);       // Create new sql command
                Data_Reader = Transaction_Command.ExecuteReader();                // Execute sql command and return data reader

                while (Data_Reader.Read())                                              // Add all readed values to list
                {
                    // Rows become Account objects in query order, each with a parent Folder built
                    // from account_parentid.
                    Accounts_list.Add(new BelveVex.Account(
                        Data_Reader["account_name"].ToString(),
                        Data_Reader["account_type"].ToString(),
                        new BelveVex.Folder(Data_Reader["account_parentid"].ToString(), userAccount),
                        Data_Reader["account_guid"].ToString(),
                        userAccount)
                        );
                }

                Transaction_Command = null;                                                            // SQL Command free

                if (Data_Reader != null)                                                    // Close Data reader
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();                                                     // Close SqlConnection
                SQL_Connection.Dispose();                                                   // Dispose SqlConnection

                return Accounts_list;                                                       // Return list
            }
            catch (Exception ex)
            {
                Transaction_Command = null;

                if (Data_Reader != null)                                                    // Close Data reader
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();                                                     // Close SqlConnection
                SQL_Connection.Dispose();                                                   // Dispose SqlConnection

                // Log and throw exception
                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_ACCOUNTFIND, ex.Message, ex.StackTrace));      // Log information about error
                throw ex;
            }
        }

        /// <summary>
        /// Returns Account object by it's guid
        /// </summary>
        /// <param name="accountGuid">Account guid</param>
        internal static BelveVex.Account LoadAccountByGuid(string accountGuid, UserAccount userAccount)
        {
            // Loads one account row through SP_GETACCOUNT and then its automatic password change
            // settings by the same GUID.
            SqlCommand Transaction_Command;                                                           // Command to database
            BelveVex.Account accountObject;
            string query;
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            SqlDataReader Data_Reader = null;                                                      // Objects for storing readed data
            try
            {
                SQL_Connection.Open();                                                      // Open SqlConnection
                // Created from the requested GUID first, so when no row matches this object is
                // returned without SetAcaountState having been called.
                accountObject = new BelveVex.Account(accountGuid, userAccount);
                query = String.Format(Properties.Resources.SP_GETACCOUNT, SetStringWithQuotes(accountGuid));                 // Create SELECT query with WHERE key
                Transaction_Command = new SqlCommand(query, SQL_Connection);       // Create new sql command
                Data_Reader = Transaction_Command.ExecuteReader(CommandBehavior.SingleRow);                // Execute sql command and return data reader

                while (Data_Reader.Read())                                              // Set account parameters from database
                {
                    // SetAcaountState takes its values by position; here check-in behavior comes
                    // before the checkout limit flag and duration, the reverse of the folder
                    // loader, so each setter's parameter order has to be matched on its own. NULL
                    // in an integer column makes Convert.ToInt32 throw.
                    accountObject.SetAcaountState(
                        Data_Reader["account_guid"].ToString(),
                        Data_Reader["account_name"].ToString(), 
                        Data_Reader["account_type"].ToString(),
                        Data_Reader["account_parentid"].ToString(),
                        IsValueTrue(Data_Reader["account_checkout"].ToString()),
                        Data_Reader["account_manager"].ToString(),
                        Data_Reader["account_description"].ToString(),
                        IsValueTrue(Data_Reader["account_roleinher"].ToString()),
                        Data_Reader["account_roles_guid"].ToString(),
                        IsValueTrue(Data_Reader["account_update_guid"].ToString()),
                        Convert.ToInt32(Data_Reader["account_chek_behavior"]),
                        IsValueTrue(Data_Reader["account_undock_enable"].ToString()),
                        Convert.ToInt32(Data_Reader["account_undock_duration"]),
                        Data_Reader["account_pass_guid"].ToString(),
                        Data_Reader["account_manage_guid"].ToString(),
                        Data_Reader["account_schedule_guid"].ToString(),
                        Data_Reader["account_workflow_guid"].ToString(),
                        Data_Reader["account_passthrough_guid"].ToString()
                        );

                }

                Transaction_Command = null;                                                            // SQL Command free

                if (Data_Reader != null)                                                    // Close Data reader
                {
                    Data_Reader.Close();
                }

                // The account row's connection is released before the settings query, which opens
                // its own connection.
                SQL_Connection.Close();                                                     // Close SqlConnection
                SQL_Connection.Dispose();                                                   // Destroy SqlConnection

                // With no settings row the helper returns null, and AutomaticallyChangePassword
                // becomes null for this account.
                accountObject.AutomaticallyChangePassword = LoadAccountAutomaticalChangePassword(accountObject.Guid, userAccount);

                return accountObject;                                                                  // Return Account object
            }
            catch (Exception ex)
            {
                // One failure path for both stages; the account load resource is used for the log
                // entry.
                Transaction_Command = null;                                                            // SQL Command free

                if (Data_Reader != null)                                                    // Close Data reader
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();                                                     // Close SqlConnection
                SQL_Connection.Dispose();                                                   // Destroy SqlConnection

                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_ACCOUNTLOAD, ex.Message, ex.StackTrace));      // Log information about error
                throw ex;
            }
        }

        /// <summary>
        /// Returns account password by it's guid
        /// </summary>
        /// <param name="accountObject">account object</param>
        internal static SecureString GetAccountPassword(BelveVex.Account accountObject)
        {
            // Reads the account row through SP_GETACCOUNT and decrypts account_password with
            // EncAndDec.DecryptString into a SecureString.
            string query;
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            SqlCommand Transaction_Command;
            SqlDataReader Data_Reader = null;                                                      // Objects for storing readed data
            try
            {
                SQL_Connection.Open();                                                      // Open SqlConnection
                query = String.Format(Properties.Resources.SP_GETACCOUNT, SetStringWithQuotes(accountObject.Guid));  // Create SELECT query with WHERE key
                // Stays null unless a row is read, so an unknown GUID returns null rather than
                // throwing.
                SecureString pass = null;
                Transaction_Command = new SqlCommand(query, SQL_Connection);       // Create new sql command
                Data_Reader = Transaction_Command.ExecuteReader(CommandBehavior.SingleRow);                // Execute sql command and return data reader

                while (Data_Reader.Read())                                              // If any rows returned
                {
                    IsValueTrue(Data_Reader["account_encrypt"].ToString());
                    // The stored text is decrypted inside the loop, one row at most being expected
                    // from the SingleRow read.
                    pass = new BelveVex.ConfigurationCommon.EncAndDec().DecryptString(Data_Reader["account_password"].ToString());
                }

                Transaction_Command = null;                                                            // SQL Command free

                if (Data_Reader != null)                                                    // Close Data reader
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();                                                     // Close SqlConnection
                SQL_Connection.Dispose();                                                   // Destroy SqlConnection

                // The method keeps no reference to the returned SecureString, so disposing it is
                // left to the caller.
                return pass;                                                                  // Return password
            }
            catch (Exception ex)
            {
                Transaction_Command = null;                                                            // SQL Command free

                if (Data_Reader != null)                                                    // Close Data reader
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();                                                     // Close SqlConnection
                SQL_Connection.Dispose();                                                   // Destroy SqlConnection

                // A failed read or decryption is logged with the password resource and rethrown;
                // no partial password is returned.
                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_GETPASSWORD, ex.Message, ex.StackTrace));      // Log information about error
                throw ex;
            }
        }

        /// <summary>
        /// Gets account password from database
        /// </summary>
        /// <param name="accountObject">account object</param>
        internal static SecureString GetAccountPasswordRaw(BelveVex.Account accountObject)
        {
            // Runs the same query and the same decryption as GetAccountPassword step for step, so
            // both return the same value for the same account.
            string query;
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            SqlCommand Transaction_Command;
            SqlDataReader Data_Reader = null;                                                      // Objects for storing readed data
            try
            {
                SQL_Connection.Open();                                                      // Open SqlConnection
                query = String.Format(Properties.Resources.SP_GETACCOUNT, SetStringWithQuotes(accountObject.Guid));  // Create SELECT query with WHERE key
                SecureString pass = null;
                Transaction_Command = new SqlCommand(query, SQL_Connection);       // Create new sql command
                Data_Reader = Transaction_Command.ExecuteReader(CommandBehavior.SingleRow);        // Execute sql command and return data reader

                while (Data_Reader.Read())                                              // If any rows returned
                {
                    IsValueTrue(Data_Reader["account_encrypt"].ToString());
                    pass = new BelveVex.ConfigurationCommon.EncAndDec().DecryptString(Data_Reader["account_password"].ToString());
                }

                Transaction_Command = null;                                                            // SQL Command free

                if (Data_Reader != null)                                                    // Close Data reader
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();                                                     // Close SqlConnection
                SQL_Connection.Dispose();                                                   // Destroy SqlConnection

                // Null when no row matched, as in GetAccountPassword.
                return pass;                                                                  // Return password
            }
            catch (Exception ex)
            {
                Transaction_Command = null;                                                            // SQL Command free

                if (Data_Reader != null)                                                    // Close Data reader
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();                                                     // Close SqlConnection
                SQL_Connection.Dispose();                                                   // Destroy SqlConnection

                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_GETPASSWORD, ex.Message, ex.StackTrace));      // Log information about error
                throw ex;
            }
        }

        /// <summary>
        /// Checks out account for a fixed time
        /// </summary>
        /// <param name="accountObject">account object</param>
        /// <param name="user">username</param>
        /// <param name="password">new encrypted password</param>
        /// <param name="duration">timespan (checkout duration)</param>
        internal static void AccountCheckOut(BelveVex.Account accountObject, string user, string password, TimeSpan duration)
        {
            string query;
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            SqlCommand Transaction_Command;
            // The checkout end is computed once, before the connection opens: local now converted
            // to UTC plus duration. At 09:00 UTC with a duration of two hours, checkoutTill is
            // 11:00 UTC, which is both stored on the account and used as the end of the user
            // activity task.
            DateTime timeNow = DateTime.Now;
            DateTime current = timeNow.ToUniversalTime();
            DateTime checkoutTill = current.Add(duration);
            
            try
            {
                SQL_Connection.Open();

                // checkoutTill already has Kind Utc, so this second ToUniversalTime returns the
                // same value; the result is formatted with LogWriter's date format and quoted.
                String dateTime = SetStringWithQuotes(checkoutTill.ToUniversalTime().ToString(LogWriter.GetDateTimeFormat()));

                // Arguments: account GUID, user and password, each quoted and escaped, then the
                // end time; the password is written exactly as the caller passes it.
                query = String.Format(Properties.Resources.SP_CHECKOUT, SetStringWithQuotes(accountObject.Guid), SetStringWithQuotes(user), SetStringWithQuotes(password), dateTime);
                Transaction_Command = new SqlCommand(query, SQL_Connection);
                Transaction_Command.ExecuteNonQuery();

                Transaction_Command = null;

                SQL_Connection.Close();
                SQL_Connection.Dispose();

                // The activity task is added after the checkout row, on a connection of its own;
                // if it fails, the checkout already written stays in place and the error is logged
                // as a checkout error.
                SaveUserActivity(accountObject.Guid, ManagedObjectType.Account, checkoutTill);
            }
            catch (Exception ex)
            {
                // Releasing the already disposed connection again has no effect, so this path
                // covers failures both before and after the task call.
                Transaction_Command = null;
                SQL_Connection.Close();
                SQL_Connection.Dispose();
                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_CHECKOUT, ex.Message, ex.StackTrace));
                throw ex;
            }
        }

        /// <summary>
        /// Checks out generic account for a fixed time
        /// </summary>
        /// <param name="accountObject">account object</param>
        /// <param name="user">username</param>
        /// <param name="duration">timespan (checkout duration)</param>
        internal static void GenericAccountCheckOut(BelveVex.Account accountObject, string user, TimeSpan duration)
        {
            // Same end-time computation and activity task as AccountCheckOut; SP_GENERICCHECKOUT
            // receives no password argument.
            string query;
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            SqlCommand Transaction_Command;
            DateTime timeNow = DateTime.Now;
            DateTime Current = timeNow.ToUniversalTime();
            DateTime checkoutTill = Current.Add(duration);
            try
            {
                SQL_Connection.Open();
                String dateTime = SetStringWithQuotes(checkoutTill.ToUniversalTime().ToString(LogWriter.GetDateTimeFormat()));
                // Arguments: quoted account GUID, quoted user, quoted UTC end time.
                query = String.Format(Properties.Resources.SP_GENERICCHECKOUT, SetStringWithQuotes(accountObject.Guid), SetStringWithQuotes(user), dateTime);
                Transaction_Command = new SqlCommand(query, SQL_Connection);
                
                Transaction_Command.ExecuteNonQuery();

                Transaction_Command = null;

                SQL_Connection.Close();
                SQL_Connection.Dispose();

                // The activity task ends at checkoutTill, the same UTC moment written on the
                // account row.
                SaveUserActivity(accountObject.Guid, ManagedObjectType.Account, checkoutTill);
            }
            catch (Exception ex)
            {
                Transaction_Command = null;
                SQL_Connection.Close();
                SQL_Connection.Dispose();
                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_CHECKOUT, ex.Message, ex.StackTrace));
                throw ex;
            }
        }

        /// <summary>
        /// Checks in account
        /// </summary>
        /// <param name="accountObject"></param>
        internal static void AccountCheckin(BelveVex.Account accountObject, string password)
        {
            // Checks an account back in, optionally sending a password with it.
            string query;
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            SqlCommand Transaction_Command;
            try
            {
                SQL_Connection.Open();

                // A null or empty password becomes an empty argument, otherwise a quoted literal,
                // so abc is sent as 'abc'.
                String pass = !String.IsNullOrEmpty(password) ? SetStringWithQuotes(password) : String.Empty;

                query = String.Format(Properties.Resources.SP_CHECKIN, SetStringWithQuotes(accountObject.Guid), pass);
                Transaction_Command = new SqlCommand(query, SQL_Connection);
                Transaction_Command.ExecuteNonQuery();

                Transaction_Command = null;

                SQL_Connection.Close();
                SQL_Connection.Dispose();
            }
            catch (Exception ex)
            {
                // Failures are logged with the check-in resource and rethrown.
                Transaction_Command = null;
                SQL_Connection.Close();
                SQL_Connection.Dispose();
                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_CHECKIN, ex.Message, ex.StackTrace));
                throw ex;
            }
        }

        /// <summary>
        /// Returns account user who checked out account
        /// </summary>
        /// <param name="accountObject"></param>
        /// <returns></returns>
        internal static string AccountCheckedOutTo(BelveVex.Account accountObject)
        {
            // Reads account_userco from the account row: null when no row matches, and an empty
            // string when the column is NULL, since DBNull.ToString returns an empty string.
            string query;
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            SqlCommand Transaction_Command;
            SqlDataReader Data_Reader = null;
            try
            {
                SQL_Connection.Open();

                query = String.Format(Properties.Resources.SP_GETACCOUNT, SetStringWithQuotes(accountObject.Guid));

                string checkoOutTo = null;
                Transaction_Command = new SqlCommand(query, SQL_Connection);
                Data_Reader = Transaction_Command.ExecuteReader(CommandBehavior.SingleRow);

                while (Data_Reader.Read())
                {
                    checkoOutTo = Data_Reader["account_userco"].ToString();
                }

                // The value is copied out before reader and connection are closed.
                Transaction_Command = null;

                if (Data_Reader != null)
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();
                SQL_Connection.Dispose();

                return checkoOutTo;
            }
            catch (Exception ex)
            {
                Transaction_Command = null;

                if (Data_Reader != null)
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();
                SQL_Connection.Dispose();
                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_CHECKOUTTO, ex.Message, ex.StackTrace));
                throw ex;
            }
        }

        internal static string GetAccountCheckoutDateTime(BelveVex.Account accountObject)
        {
            // Reads account_usercotime from the account row, treats it as UTC and returns it
            // converted to local time as a string in the current culture's default format.
            string query;
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            SqlCommand Transaction_Command;
            SqlDataReader Data_Reader = null;
            try
            {
                SQL_Connection.Open();

                query = String.Format(Properties.Resources.SP_GETACCOUNT, SetStringWithQuotes(accountObject.Guid));

                string checkoOutTime = null;
                Transaction_Command = new SqlCommand(query, SQL_Connection);
                Data_Reader = Transaction_Command.ExecuteReader(CommandBehavior.SingleRow);

                while (Data_Reader.Read())
                {
                    checkoOutTime = Data_Reader["account_usercotime"].ToString();
                }

                Transaction_Command = null;

                if (Data_Reader != null)
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();
                SQL_Connection.Dispose();

                DateTime checkoutDateTime;
                // TryParse's result is not checked: a missing row, a NULL or unparsable text
                // leaves DateTime.MinValue in checkoutDateTime, which is still converted and
                // returned.
                DateTime.TryParse(checkoOutTime, out checkoutDateTime);

                // ConvertTimeFromUtc shifts the parsed value by the local offset; 14:00 stored
                // becomes 16:00 on a server two hours ahead of UTC.
                checkoutDateTime = TimeZoneInfo.ConvertTimeFromUtc(checkoutDateTime, TimeZoneInfo.Local);
                return checkoutDateTime.ToString();
            }
            catch (Exception ex)
            {
                Transaction_Command = null;

                if (Data_Reader != null)
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();
                SQL_Connection.Dispose();
                // Logged with the same resource as AccountCheckedOutTo.
                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_CHECKOUTTO, ex.Message, ex.StackTrace));
                throw ex;
            }
        }

        internal static void AccountAutoChange(BelveVex.Account accountObject, string username, TimeSpan duration)
        {
            // Sends SP_AUTOMATICALLYCHANGEPASSWORD for the account and the given username, then
            // updates the password tasks from the account's automatic change settings.
            SqlCommand Transaction_Command = null;
            string query = String.Empty;
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());

            try
            {
                SQL_Connection.Open();

                // Arguments: quoted account GUID and quoted username; duration is not part of the
                // statement.
                query = String.Format(Properties.Resources.SP_AUTOMATICALLYCHANGEPASSWORD,
                    SetStringWithQuotes(accountObject.Guid), SetStringWithQuotes(username));
                Transaction_Command = new SqlCommand(query, SQL_Connection);
                Transaction_Command.ExecuteNonQuery();
                Transaction_Command = null;

                SQL_Connection.Close();
                SQL_Connection.Dispose();
                // Task bookkeeping runs only for accounts that carry automatic change settings;
                // Load is called on them first, so the Enabled test and the next change time below
                // read the object as it stands after that call.
                if (accountObject.AutomaticallyChangePassword != null)
                {
                    accountObject.AutomaticallyChangePassword.Load();
                    // The existing password task gets the current UTC time with the Forced reason,
                    // where SaveAccount records Changed.
                    UpdateUserActivity(accountObject.Guid, ManagedObjectType.Password, TaskReason.UpdateDatabase, TaskReason.Forced, DateTime.Now.ToUniversalTime());

                    if (accountObject.AutomaticallyChangePassword.Enabled)
                    {
                        // Enabled settings also get a new task at the next computed change time,
                        // already in UTC.
                        SaveUserActivity(accountObject.Guid, ManagedObjectType.Password, GetNextPasswordChangeTime(accountObject.AutomaticallyChangePassword));
                    }
                }
                
            }
            catch(Exception ex)
            {
                // A failure in the statement or in either task call is logged with the automatic
                // change resource and rethrown.
                Transaction_Command = null;

                SQL_Connection.Close();
                SQL_Connection.Dispose();
                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_AUTOCHANGEPASS, ex.Message, ex.StackTrace));
                throw ex;
            }
        }

        /// <summary>
        /// Writes roles object to database
        /// </summary>
        /// <param name="role">role</param>
        /// <param name="updateObject">
        /// <para>Set to True if you need to update role in database</para>
        /// <para>Set to False if you need to create new role in database</para>
        /// </param>
        internal static void SaveRole(BelveVex.Role role, bool updateObject)
        {
            // Writes a role with five arguments: GUID, name and description as quoted literals,
            // type as its enum number, and the parent role's quoted GUID or an empty argument when
            // the role has no parent.
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            SqlCommand _TransactionCommand;
            try
            {
                SQL_Connection.Open();
                string parentGUID;                                      // Parents and other containers GUIDs
                parentGUID = (role.ParentRole == null) ? String.Empty : SetStringWithQuotes(role.ParentRole.Guid);

                string query;

                if (updateObject)   // Update existing roles
                {
                    // Unlike accounts and folders, name and description go through
                    // SetStringWithQuotes here, so the role templates receive them already
                    // wrapped; both branches send the same five arguments.
                    query = String.Format(Properties.Resources.SP_UPDATEROLE, SetStringWithQuotes(role.Guid),
                        SetStringWithQuotes(role.Name), SetStringWithQuotes(role.Description), ((int)role.Type).ToString(), parentGUID);
                }
                else                // create new role
                {
                    query = String.Format(Properties.Resources.SP_CREATEROLE, SetStringWithQuotes(role.Guid),
                        SetStringWithQuotes(role.Name), SetStringWithQuotes(role.Description), ((int)role.Type).ToString(), parentGUID);

                }
                _TransactionCommand = new SqlCommand(query, SQL_Connection);                 // Create new sql command
                _TransactionCommand.ExecuteNonQuery();                                                // Execute sql command
                _TransactionCommand = null;
                SQL_Connection.Close();                     // Close Connection
                SQL_Connection.Dispose();                   // Destroy SQL Connection
            }
            catch (Exception ex)
            {
                // Logged with the role resource and rethrown after the connection is released.
                _TransactionCommand = null;
                SQL_Connection.Close();                     // Close Connection
                SQL_Connection.Dispose();                   // Destroy SQL Connection
                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_ROLE, ex.Message, ex.StackTrace)); // Log information about error
                throw ex;
            }
        }

        /// <summary>
        /// Returns collection of Role objects, which have parent role equal roleObject.Guid
        /// </summary>
        /// <param name="roleObject">Role object</param>
        /// <returns>Collection of child roles</returns>
        internal static IEnumerable<BelveVex.Role> GetChildRoles(BelveVex.Role roleObject, UserAccount userAccount)
        {
            // Returns the roles below roleObject as Role objects built only from role_guid and
            // userAccount; the list is complete before the connection closes.
            List<BelveVex.Role> roleList;                                                    // Lists for storing objects from database
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            SqlCommand Transaction_Command;                                                           // Command to database
            SqlDataReader Data_Reader = null;                                                      // Objects for storing readed data
            try
            {
                SQL_Connection.Open();                                                      // Open SqlConnection
                // Create lists
                roleList = new List<BelveVex.Role>();

                // A null parent sends an empty argument instead of a quoted GUID.
                string query = String.Format(Properties.Resources.SP_SELECTCHILDROLES, (roleObject != null) ? SetStringWithQuotes(roleObject.Guid) : String.Empty);
                Transaction_Command = new SqlCommand(query, SQL_Connection);       // Create new sql command
                Data_Reader = Transaction_Command.ExecuteReader();                  // Execute sql command and return data reader

                while (Data_Reader.Read())                                              // Add all readed values to list
                {
                    roleList.Add(new BelveVex.Role(Data_Reader["role_guid"].ToString(), userAccount));
                }

                Transaction_Command = null;                                                            // SQL Command free

                if (Data_Reader != null)                                                    // Close Data reader
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();                                                     // Close SqlConnection
                SQL_Connection.Dispose();                                                   // Destroy SqlConnection

                return roleList;                                                         // Return list
            }
            catch (Exception ex)
            {
                // The reader is closed only if ExecuteReader got as far as creating it.
                Transaction_Command = null;                                                            // SQL Command free

                if (Data_Reader != null)                                                    // Close Data reader
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();                                                     // Close SQL connection
                SQL_Connection.Dispose();                                                   // Destroy SqlConnection
                // Log and throw exception
                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_ROLECHILD, ex.Message, ex.StackTrace));      // Log information about error
                throw ex;
            }
        }

        /// <summary>
        /// Deletes roles from database
        /// </summary>
        /// <param name="role"> role object</param>
        internal static void DeleteRole(BelveVex.Role role)
        {
            SqlCommand Transaction_Command;
            string query;
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            try
            {
                SQL_Connection.Open();
                // The role is identified only by its quoted GUID; role must be non-null since its
                // Guid is read inside the try block.
                query = String.Format(Properties.Resources.SP_DELETEROLE, SetStringWithQuotes(role.Guid));
                Transaction_Command = new SqlCommand(query, SQL_Connection);                 // Create new sql command
                Transaction_Command.ExecuteNonQuery();     // Execute sql command
                Transaction_Command = null;
                SQL_Connection.Close();                     // Close Connection
                SQL_Connection.Dispose();                   // Destroy SQL Connection
            }
            catch (Exception ex)
            {
                Transaction_Command = null;                 // Free SQL command
                SQL_Connection.Close();                     // Close Connection
                SQL_Connection.Dispose();                   // Destroy SQL Connection

                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_ROLEDELETE, ex.Message, ex.StackTrace)); // Log information about error
                throw ex;
            }
        }

        /// <summary>
        /// Returns Role object by it's guid
        /// </summary>
        /// <param name="roleGuid">Role guid</param>
        internal static BelveVex.Role LoadRoleByGuid(string roleGuid, UserAccount userAccount)
        {
            SqlCommand Transaction_Command;                                                           // Command to database
            BelveVex.Role roleObject;
            string query;
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            SqlDataReader Data_Reader = null;                                                      // Objects for storing readed data
            try
            {
                SQL_Connection.Open();                                                      // Open SqlConnection
                // Created from the requested GUID first, so a GUID with no row returns this object
                // without ReadFromDatabase having been called.
                roleObject = new BelveVex.Role(roleGuid, userAccount);

                query = String.Format(Properties.Resources.SP_GETROLE, SetStringWithQuotes(roleGuid));                 // Create SELECT query with WHERE key

                Transaction_Command = new SqlCommand(query, SQL_Connection);       // Create new sql command
                Data_Reader = Transaction_Command.ExecuteReader(CommandBehavior.SingleRow);                // Execute sql command and return data reader

                while (Data_Reader.Read())                                              // Set role parameters from database
                {
                    // ReadFromDatabase takes GUID, name, description, type and parent id;
                    // role_type goes through Convert.ToInt32, so a NULL there throws and the load
                    // fails through the catch block.
                    roleObject.ReadFromDatabase(Data_Reader["role_guid"].ToString(), Data_Reader["role_name"].ToString(),
                        Data_Reader["role_description"].ToString(),
                        Convert.ToInt32(Data_Reader["role_type"]), Data_Reader["role_parentid"].ToString());

                }

                Transaction_Command = null;                                                            // SQL Command free

                if (Data_Reader != null)                                                    // Close Data reader
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();                                                     // Close SqlConnection
                SQL_Connection.Dispose();                                                   // Destroy SqlConnection

                return roleObject;                                                              // Return Role object
            }
            catch (Exception ex)
            {
                Transaction_Command = null;                                                           // SQL Command free

                if (Data_Reader != null)                                                    // Close Data reader
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();                                                     // Close SqlConnection
                SQL_Connection.Dispose();                                                   // Destroy SqlConnection

                // Logged with the role load resource and rethrown.
                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_ROLELOAD, ex.Message, ex.StackTrace));      // Log information about error
                throw ex;
            }
        }

        /// <summary>
        /// Writes trustee object to database
        /// </summary>
        /// <param name="trustee">trustee object</param>
        /// <param name="updateObject">
        /// <para>Set to True if you need to update trustee in database</para>
        /// <para>Set to False if you need to create new trustee in database</para>
        /// </param>
        internal static void SaveTrustee(BelveVex.Trustee trustee, bool updateObject, UserAccount userAccount)
        {
            // Creation refuses a trustee whose name is already stored; updates skip the check and
            // write straight away.
            if (!updateObject)
            {
                // Check if account already contains in group
                List<BelveVex.Trustee> trusteesList = (List<BelveVex.Trustee>)FindTrusteeByName(trustee.Name, userAccount);

                // The duplicate check runs before this method opens its connection and outside the
                // try block, so the resulting exception is neither logged here nor wrapped.
                if (trusteesList.Count > 0)
                {
                    // A copy of the first match is built so its role can be loaded for the
                    // message; a name already held in a role named Admins produces an error naming
                    // the trustee and Admins.
                    BelveVex.Trustee found_trustee = new BelveVex.Trustee(trusteesList[0].Name,
                        trusteesList[0].Sid, trusteesList[0].IsGroup, trusteesList[0].Role,
                        trusteesList[0].Description, userAccount);

                    // Load is called on the copy's role before its Name is read for the message.
                    found_trustee.Role.Load();
                    throw new Exception(String.Format(Properties.Resources.STR_ERROR_ADD_USER_INROLE, trustee.Name, found_trustee.Role.Name));
                }
            }

            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            SqlCommand Transaction_Command;
            try
            {
                SQL_Connection.Open();

                // A trustee without a role sends an empty argument in the role slot.
                string roleGuid = (trustee.Role != null) ? SetStringWithQuotes(trustee.Role.Guid) : String.Empty;

                string query;

                if (updateObject)      // Updating existing trustee
                {
                    // The SID is the first argument; name and description are escaped without
                    // quotes and IsGroup goes as '0' or '1'. The create branch sends the same five
                    // arguments.
                    query = String.Format(Properties.Resources.SP_UPDATETRUSTEE, SetStringWithQuotes(trustee.Sid),
                        SetStringWithQuotesQ(trustee.Name), SetBooleanString(trustee.IsGroup), roleGuid, SetStringWithQuotesQ(trustee.Description));
                }
                else                    // Creating new trustee
                {
                    query = String.Format(Properties.Resources.SP_CREATETRUSTEE, SetStringWithQuotes(trustee.Sid),
                        SetStringWithQuotesQ(trustee.Name), SetBooleanString(trustee.IsGroup), roleGuid, SetStringWithQuotesQ(trustee.Description));
                }

                Transaction_Command = new SqlCommand(query, SQL_Connection);                 // Create new sql command
                Transaction_Command.ExecuteNonQuery();                                      // Execute sql command
                Transaction_Command = null;                                                        // SQL Command free 
                SQL_Connection.Close();                     // Close SQL connection
                SQL_Connection.Dispose();                   // Destroy SqlConnection
            }
            catch (Exception ex)
            {
                Transaction_Command = null;                                                        // SQL Command free 
                SQL_Connection.Close();                     // Close SQL connection
                SQL_Connection.Dispose();                   // Destroy SqlConnection

                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_TRUSTEE, ex.Message, ex.StackTrace));    // Log information
                // The exception thrown on is a new plain Exception carrying only the original
                // message, so callers see neither the original type nor an inner exception.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns collection of Trustee objects by name
        /// </summary>
        /// <param name="name">account name</param>
        /// <returns>collection of trustee objects</returns>
        internal static IEnumerable<BelveVex.Trustee> FindTrusteeByName(string name, UserAccount userAccount)
        {
            // Returns every stored trustee matching the name, each with its SID, group flag, role
            // and description.
            List<BelveVex.Trustee> trusteesCollection;                                             // Collection for storing objects from database
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            SqlCommand Transaction_Command;                                                           // Command to database
            SqlDataReader Data_Reader = null;                                                       // Objects for storing readed data
            try
            {
                SQL_Connection.Open();                                                      // Open SQL Connection
                trusteesCollection = new List<BelveVex.Trustee>();                                     // Initialize Collections

                // The name is escaped without quotes; SP_FINDTRUSTEE_NAME puts the quotes around
                // it.
                string query = String.Format(Properties.Resources.SP_FINDTRUSTEE_NAME, SetStringWithQuotesQ(name));      // Find trustee by name
                Transaction_Command = new SqlCommand(query, SQL_Connection);       // Create new sql command
                Data_Reader = Transaction_Command.ExecuteReader();                  // Execute sql command and return data reader

                while (Data_Reader.Read())                                              // Add all readed values to list
                {
                    // user_type is read through IsValueTrue: 1 or true in any letter case marks a
                    // group, anything else, including NULL, a non-group; the Role is built from
                    // trustee_roleguid only.
                    trusteesCollection.Add(new BelveVex.Trustee(
                        Data_Reader["trustee_name"].ToString(),
                        Data_Reader["user_sid"].ToString(),
                        IsValueTrue(Data_Reader["user_type"].ToString()),
                        new BelveVex.Role(Data_Reader["trustee_roleguid"].ToString(), userAccount),
                        Data_Reader["trustee_description"].ToString(),
                        userAccount)
                        );
                }

                Transaction_Command = null;                                                            // SQL Command free 
                if (Data_Reader != null)                                                    // Close Data reader
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();                                                     // Close SQL connection
                SQL_Connection.Dispose();                                                   // Destroy SqlConnection

                return trusteesCollection;                                                      // Successfull result, return collection
            }
            catch (Exception ex)
            {
                Transaction_Command = null;                                                            // SQL Command free 

                if (Data_Reader != null)                                                    // Close Data reader
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();                                                     // Close SQL connection
                SQL_Connection.Dispose();                                                   // Destroy SqlConnection

                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_TRUSTEELIST, ex.Message, ex.StackTrace));      // Log information about error
                throw ex;
            }
        }

        /// <summary>
        /// Filters trustees by name and, when a role is given, by that role's GUID.
        /// </summary>
        internal static IEnumerable<BelveVex.Trustee> FindTrustees(string name, BelveVex.Role role, UserAccount userAccount)
        {
            List<BelveVex.Trustee> trusteesCollection;                                             // Collection for storing objects from database
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            SqlCommand Transaction_Command;                                                           // Command to database
            SqlDataReader Data_Reader = null;                                                       // Objects for storing readed data
            try
            {
                SQL_Connection.Open();                                                      // Open SQL Connection
                trusteesCollection = new List<BelveVex.Trustee>();                                     // Initialize Collections

                // A null role sends an empty argument in the role slot.
                String roleGuid = (role != null) ? SetStringWithQuotes(role.Guid) : String.Empty;

                // Quotes around the name are added here, as in FindAccounts; a null name becomes
                // '' through SetStringWithQuotesQ.
                string query = String.Format(Properties.Resources.SP_FINDTRUSTEE, "'" + SetStringWithQuotesQ(name) + "'", roleGuid);

                Transaction_Command = new SqlCommand(query, SQL_Connection);       // Create new sql command
                Data_Reader = Transaction_Command.ExecuteReader();                  // Execute sql command and return data reader

                while (Data_Reader.Read())                                              // Add all readed values to list
                {
                    trusteesCollection.Add(new BelveVex.Trustee(
                        Data_Reader["trustee_name"].ToString(),
                        Data_Reader["user_sid"].ToString(),
                        IsValueTrue(Data_Reader["user_type"].ToString()),
                        new BelveVex.Role(Data_Reader["trustee_roleguid"].ToString(), userAccount),
                        Data_Reader["trustee_description"].ToString(),
                        userAccount)
                        );
                }

                Transaction_Command = null;                                                            // SQL Command free 
                if (Data_Reader != null)                                                    // Close Data reader
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();                                                     // Close SQL connection
                SQL_Connection.Dispose();                                                   // Destroy SqlConnection

                return trusteesCollection;                                                      // Successfull result, return collection
            }
            catch (Exception ex)
            {
                Transaction_Command = null;                                                            // SQL Command free 

                if (Data_Reader != null)                                                    // Close Data reader
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();                                                     // Close SQL connection
                SQL_Connection.Dispose();                                                   // Destroy SqlConnection

                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_TRUSTEELIST, ex.Message, ex.StackTrace));      // Log information about error
                throw ex;
            }
        }

        /// <summary>
        /// Deletes trustee from database
        /// </summary>
        /// <param name="roleGuid">role guid</param>
        /// <param name="trusteeSid">trustee sid</param>
        internal static void DeleteTrustee(string roleGuid, string trusteeSid)
        {
            // Deletes a trustee by SID, optionally restricted to one role.
            SqlCommand Transaction_Command;
            string query = String.Empty;
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            try
            {
                SQL_Connection.Open();

                // Only null leaves the role out; an empty string is still sent as a quoted
                // literal.
                if (roleGuid == null)
                {
                    query = String.Format(Properties.Resources.SP_DELETETRUSTEE, String.Empty, SetStringWithQuotes(trusteeSid));       // Query without checking trustee Role Guid
                }
                else
                {
                    query = String.Format(Properties.Resources.SP_DELETETRUSTEE, SetStringWithQuotes(roleGuid), SetStringWithQuotes(trusteeSid));     // Query with checking trustee Role Guid
                }

                Transaction_Command = new SqlCommand(query, SQL_Connection);                 // Create new sql command
                Transaction_Command.ExecuteNonQuery();     // Execute sql command
                Transaction_Command = null;
                SQL_Connection.Close();                    // Close Connection
                SQL_Connection.Dispose();                  // Destroy SQL Connection
            }
            catch (Exception ex)
            {
                Transaction_Command = null;
                SQL_Connection.Close();                    // Close Connection
                SQL_Connection.Dispose();                  // Destroy SQL Connection
                // Logged with the trustee deletion resource and rethrown.
                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_TRUSTEEDELETE, ex.Message, ex.StackTrace));
                throw ex;
            }
        }

        /// <summary>
        /// Returns collection of Trustee objects
        /// </summary>
        /// <param name="roleGuid">role guid</param>
        /// <param name="trusteeSid">trustee sid</param>
        /// <param name="userAccount">user account that is passed to trustee objects</param>
        /// <returns>Collection of trustees</returns>
        internal static List<BelveVex.Trustee> FindTrustees(string roleGuid, string trusteeSid, UserAccount userAccount)
        {
            // Returns trustees matched by role GUID and SID through SP_GETTRUSTEE; each Role is
            // built with its type from role_type as well as its GUID.
            List<BelveVex.Trustee> trusteesCollection;
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            SqlCommand Transaction_Command;
            SqlDataReader Data_Reader = null;
            try
            {
                SQL_Connection.Open();

                // A null or empty role GUID becomes an empty argument, otherwise a quoted literal.
                String tmp_RoleGuid = !String.IsNullOrEmpty(roleGuid) ? SetStringWithQuotes(roleGuid) : String.Empty;
                // A null SID is replaced by an empty string; it is then escaped without quotes
                // below, so the template supplies the quotes.
                trusteeSid = !String.IsNullOrEmpty(trusteeSid) ? trusteeSid : String.Empty;
                trusteesCollection = new List<BelveVex.Trustee>();

                string query = String.Format(Properties.Resources.SP_GETTRUSTEE, tmp_RoleGuid, SetStringWithQuotesQ(trusteeSid));   // Create SQL query
                Transaction_Command = new SqlCommand(query, SQL_Connection);                  // Create new SQL Command
                Data_Reader = Transaction_Command.ExecuteReader();                  // Execute SQL Command and return data reader

                while (Data_Reader.Read())
                {
                    // role_type goes through Convert.ToInt32 and is cast to RoleType; a NULL there
                    // throws and the whole lookup fails through the catch block.
                    BelveVex.Trustee tempTrustee = new BelveVex.Trustee(
                        Data_Reader["trustee_name"].ToString(),
                        Data_Reader["user_sid"].ToString(),
                        IsValueTrue(Data_Reader["user_type"].ToString()),
                        new BelveVex.Role(Data_Reader["trustee_roleguid"].ToString(), (RoleType)Convert.ToInt32(Data_Reader["role_type"]), userAccount),
                        Data_Reader["trustee_description"].ToString(),
                        userAccount);

                    trusteesCollection.Add(tempTrustee);                               // Add trustee
                }

                Transaction_Command = null;                                                            // SQL command free

                if (Data_Reader != null)                                                    // Close Data reader
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();                                                     // Close SqlConnection
                SQL_Connection.Dispose();                                                   // Destroy SqlConnection

                return trusteesCollection;               // return trustee
            }
            catch (Exception ex)
            {
                Transaction_Command = null;                                                            // SQL command free

                if (Data_Reader != null)                                                    // Close Data reader
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();                                                     // Close SQL connection
                SQL_Connection.Dispose();                                                   // Destroy SqlConnection
                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_TRUSTEELOAD, ex.Message, ex.StackTrace));      // Log information about error
                throw ex;
            }
        }

        /// <summary>                                                                                           
        /// Writes PasswordSettings object to database
        /// </summary>
        /// <param name="passwordOptions">password settings</param>
        /// <param name="updateObject">
        /// <para>Set to True if you need to update password options in database</para>
        /// <para>Set to False if you need to create new password options in database</para>
        /// </param>
        internal static void SavePasswordSettings(BelveVex.PasswordSettings passwordOptions, bool updateObject)
        {
            // Writes a password settings object with twenty arguments; create and update differ
            // only in the template.
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            SqlCommand Transaction_Command;
            try
            {
                SQL_Connection.Open();

                string query = String.Empty;

                if (updateObject)    // Update existing password
                {
                    // Placeholders: {0} GUID and {1} name, both quoted; {2} length; {3} default
                    // change time; {4}-{7} upper, lower, number and symbol flags for the first
                    // symbols, {8}-{11} the same for the middle, {12}-{15} for the last; {16}-{19}
                    // minimum upper, lower, number and symbol counts.
                    query = String.Format(Properties.Resources.SP_UPDATEPASSWORDSETTINGS, SetStringWithQuotes(passwordOptions.Guid),
                        SetStringWithQuotes(passwordOptions.Name), passwordOptions.Length.ToString(), passwordOptions.DefaulPasswordChangeTime.ToString(),
                        SetBooleanString(passwordOptions.FirstSymbols.IsUpperCase), SetBooleanString(passwordOptions.FirstSymbols.IsLowerCase),
                        SetBooleanString(passwordOptions.FirstSymbols.IsNumbers), SetBooleanString(passwordOptions.FirstSymbols.IsSymbols),
                        SetBooleanString(passwordOptions.MiddleSymbols.IsUpperCase), SetBooleanString(passwordOptions.MiddleSymbols.IsLowerCase),
                        SetBooleanString(passwordOptions.MiddleSymbols.IsNumbers), SetBooleanString(passwordOptions.MiddleSymbols.IsSymbols),
                        SetBooleanString(passwordOptions.LastSymbols.IsUpperCase), SetBooleanString(passwordOptions.LastSymbols.IsLowerCase),
                        SetBooleanString(passwordOptions.LastSymbols.IsNumbers), SetBooleanString(passwordOptions.LastSymbols.IsSymbols),
                        passwordOptions.MinimumUpperCaseCount.ToString(), passwordOptions.MinimumLowerCaseCount.ToString(), passwordOptions.MinimumNumbersCount.ToString(),
                        passwordOptions.MinimumSymbolsCount.ToString());
                }
                else                    // Create new password
                {
                    // The same twenty arguments as the update branch, so both templates must use
                    // the same placeholder order.
                    query = String.Format(Properties.Resources.SP_CREATEPASSWORDSETTINGS, SetStringWithQuotes(passwordOptions.Guid),
                        SetStringWithQuotes(passwordOptions.Name), passwordOptions.Length.ToString(), passwordOptions.DefaulPasswordChangeTime.ToString(),
                        SetBooleanString(passwordOptions.FirstSymbols.IsUpperCase), SetBooleanString(passwordOptions.FirstSymbols.IsLowerCase),
                        SetBooleanString(passwordOptions.FirstSymbols.IsNumbers), SetBooleanString(passwordOptions.FirstSymbols.IsSymbols),
                        SetBooleanString(passwordOptions.MiddleSymbols.IsUpperCase), SetBooleanString(passwordOptions.MiddleSymbols.IsLowerCase),
                        SetBooleanString(passwordOptions.MiddleSymbols.IsNumbers), SetBooleanString(passwordOptions.MiddleSymbols.IsSymbols),
                        SetBooleanString(passwordOptions.LastSymbols.IsUpperCase), SetBooleanString(passwordOptions.LastSymbols.IsLowerCase),
                        SetBooleanString(passwordOptions.LastSymbols.IsNumbers), SetBooleanString(passwordOptions.LastSymbols.IsSymbols),
                        passwordOptions.MinimumUpperCaseCount.ToString(), passwordOptions.MinimumLowerCaseCount.ToString(), passwordOptions.MinimumNumbersCount.ToString(),
                        passwordOptions.MinimumSymbolsCount.ToString());
                }

                Transaction_Command = new SqlCommand(query, SQL_Connection);                 // Create new sql command
                Transaction_Command.ExecuteNonQuery();     // Execute sql command
                Transaction_Command = null;
                SQL_Connection.Close();                    // Close Connection
                SQL_Connection.Dispose();                  // Destroy SQL Connection
            }
            catch (Exception ex)
            {
                Transaction_Command = null;
                SQL_Connection.Close();                    // Close Connection
                SQL_Connection.Dispose();                  // Destroy SQL Connection
                // Logged with the password settings resource and rethrown.
                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_PASSWORD, ex.Message, ex.StackTrace));
                throw ex;
            }
        }

        /// <summary>
        /// Returns collection of Password options objects, folder Guid equal folderGuid
        /// </summary>
        /// <param name="folderGuid">Guid of folder, which contains password options</param>
        internal static IEnumerable<BelveVex.PasswordSettings> FindPasswordSettings(string folderGuid, UserAccount userAccount)
        {
            // Returns the password settings stored for a folder, each built from options_guid and
            // userAccount only.
            List<BelveVex.PasswordSettings> passwordsList;                                       // Lists for storing objects from database
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            SqlCommand Transaction_Command;                                                           // Command to database
            SqlDataReader Data_Reader = null;                                                      // Objects for storing readed data
            try
            {
                SQL_Connection.Open();                                                      // Open SqlConnection
                // Create lists
                passwordsList = new List<BelveVex.PasswordSettings>();

                // folderGuid is always quoted, so a null sends '' instead of the empty argument
                // the child lookups use.
                string query = String.Format(Properties.Resources.SP_FINDPASSWORDSETTINGS, SetStringWithQuotes(folderGuid));
                Transaction_Command = new SqlCommand(query, SQL_Connection);       // Create new sql command
                Data_Reader = Transaction_Command.ExecuteReader();                  // Execute sql command and return data reader

                while (Data_Reader.Read())                                              // Add all readed values to list
                {
                    passwordsList.Add(new BelveVex.PasswordSettings(Data_Reader["options_guid"].ToString(), userAccount));
                }

                Transaction_Command = null;                                                            // SQL Command free

                if (Data_Reader != null)                                                    // Close Data reader
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();                                                     // Close SqlConnection
                SQL_Connection.Dispose();                                                   // Destroy SqlConnection

                return passwordsList;                                                         // Return list
            }
            catch (Exception ex)
            {
                Transaction_Command = null;                                                            // SQL Command free

                if (Data_Reader != null)                                                    // Close Data reader
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();                                                     // Close SQL connection
                SQL_Connection.Dispose();                                                   // Destroy SqlConnection
                // Log and throw exception
                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_PASSWORDLIST, ex.Message, ex.StackTrace));      // Log information about error
                throw ex;
            }
        }

        /// <summary>
        /// Deletes password options from database
        /// </summary>
        /// <param name="passwordOptions">password options</param>
        internal static void DeletePasswordSettings(BelveVex.PasswordSettings passwordOptions)
        {
            SqlCommand Transaction_Command;
            string query;
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            try
            {
                SQL_Connection.Open();
                // Identified only by its quoted GUID.
                query = String.Format(Properties.Resources.SP_DELETEPASSWORDSETTINGS, SetStringWithQuotes(passwordOptions.Guid));
                Transaction_Command = new SqlCommand(query, SQL_Connection);                 // Create new sql command
                Transaction_Command.ExecuteNonQuery();     // Execute sql command
                Transaction_Command = null;
                SQL_Connection.Close();                    // Close Connection
                SQL_Connection.Dispose();                  // Destroy SQL Connection
            }
            catch (Exception ex)
            {
                Transaction_Command = null;
                SQL_Connection.Close();                    // Close Connection
                SQL_Connection.Dispose();                  // Destroy SQL Connection
                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_PASSWORDDELETE, ex.Message, ex.StackTrace));
                throw ex;
            }
        }

        /// <summary>
        /// Returns PasswordSettings object by it's Guid
        /// </summary>
        /// <param name="guid">Password settings guid</param>
        internal static BelveVex.PasswordSettings LoadPasswordSettingsByGuid(string guid, UserAccount userAccount)
        {
            SqlCommand Transaction_Command;                                                           // Command to database
            BelveVex.PasswordSettings passwordOptionsObject;
            string query;
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            SqlDataReader Data_Reader = null;                                                      // Objects for storing readed data
            try
            {
                SQL_Connection.Open();                                                      // Open SqlConnection
                // Created from the requested GUID first, so a GUID with no row returns the object
                // without LoadFromDatabase having been called.
                passwordOptionsObject = new BelveVex.PasswordSettings(guid, userAccount);

                query = String.Format(Properties.Resources.SP_GETPASSWORDSETTINGS, SetStringWithQuotes(guid));                 // Create SELECT query with WHERE key

                Transaction_Command = new SqlCommand(query, SQL_Connection);       // Create new sql command
                Data_Reader = Transaction_Command.ExecuteReader(CommandBehavior.SingleRow);                // Execute sql command and return data reader

                while (Data_Reader.Read())                                              // Set password settings parameters from database
                {
                    passwordOptionsObject.LoadFromDatabase(
                        Data_Reader["options_guid"].ToString(),
                        Data_Reader["options_name"].ToString(), 
                        Convert.ToInt32(Data_Reader["options_length"]),
                        Convert.ToDouble(Data_Reader["options_time"].ToString()),
                        IsValueTrue(Data_Reader["options_startusymb"].ToString()),
                        IsValueTrue(Data_Reader["options_startlsymb"].ToString()),
                        IsValueTrue(Data_Reader["options_startnsymb"].ToString()),
                        IsValueTrue(Data_Reader["options_startspsymb"].ToString()),
                        IsValueTrue(Data_Reader["options_middleusymb"].ToString()),
                        IsValueTrue(Data_Reader["options_middlelsymb"].ToString()),
                        IsValueTrue(Data_Reader["options_middlensymb"].ToString()),
                        IsValueTrue(Data_Reader["options_middlespsymb"].ToString()),
                        IsValueTrue(Data_Reader["options_endusymb"].ToString()),
                        IsValueTrue(Data_Reader["options_endlsymb"].ToString()),
                        IsValueTrue(Data_Reader["options_endnsymb"].ToString()),
                        IsValueTrue(Data_Reader["options_endspsymb"].ToString()),
                        Convert.ToInt32(Data_Reader["options_minus"]),
                        Convert.ToInt32(Data_Reader["options_minls"]),
                        Convert.ToInt32(Data_Reader["options_minns"]),
                        Convert.ToInt32(Data_Reader["options_minsps"]));
                }

                Transaction_Command = null;                                                            // SQL Command free

                if (Data_Reader != null)                                                    // Close Data reader
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();                                                     // Close SqlConnection
                SQL_Connection.Dispose();                                                   // Destroy SqlConnection

                return passwordOptionsObject;                                                              // Return passwordsettings object
            }
            catch (Exception ex)
            {
                Transaction_Command = null;                                                            // SQL Command free

                if (Data_Reader != null)                                                    // Close Data reader
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();                                                     // Close SqlConnection
                SQL_Connection.Dispose();                                                   // Destroy SqlConnection

                // Logged with the password settings load resource and rethrown.
                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_PASSWORDLOAD, ex.Message, ex.StackTrace));      // Log information about error
                throw ex;
            }
        }

        /// <summary>
        /// Loads automatic password change settings of an object
        /// </summary>
        /// <param name="guid">object guid</param>
        internal static BelveVex.AutomaticallyChangePassword LoadAccountAutomaticalChangePassword(string guid, UserAccount useraccount)
        {
            // Serves both LoadFolderByGuid and LoadAccountByGuid: the owner's GUID selects the
            // settings row through SP_GETACP.
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            SqlCommand Transaction_Command;
            SqlDataReader Data_Reader = null;                                                      // Objects for storing readed data
            try
            {
                SQL_Connection.Open();                                                      // Open SqlConnection
                String query = String.Format(Properties.Resources.SP_GETACP, SetStringWithQuotes(guid));
                
                // Stays null unless a row is read, which is how callers get null for an owner with
                // no settings row.
                BelveVex.AutomaticallyChangePassword changePassword = null;

                Transaction_Command = new SqlCommand(query, SQL_Connection);       // Create new sql command
                Data_Reader = Transaction_Command.ExecuteReader(CommandBehavior.SingleRow);                // Execute sql command and return data reader

                while (Data_Reader.Read())                                              // Set parameters from database
                {
                    // Created with the owner's GUID, then filled with the loaded values, acp_guid
                    // among them.
                    changePassword = new BelveVex.AutomaticallyChangePassword(guid, useraccount);
                    // acp_protectedstring is read as a flag through IsValueTrue, acp_changetime
                    // parsed as a double from its text, acp_daytochange as an integer and acp_type
                    // cast to AutomaticallyChangeType.
                    changePassword.LoadFromDatabase(Data_Reader["acp_guid"].ToString(),
                        IsValueTrue(Data_Reader["acp_protectedstring"].ToString()),
                        Convert.ToDouble(Data_Reader["acp_changetime"].ToString()),
                        Convert.ToInt32(Data_Reader["acp_daytochange"]),
                        (AutomaticallyChangeType)Convert.ToInt32(Data_Reader["acp_type"]));
                }

                Transaction_Command = null;                                                            // SQL Command free

                if (Data_Reader != null)                                                    // Close Data reader
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();                                                     // Close SqlConnection
                SQL_Connection.Dispose();                                                   // Destroy SqlConnection

                return changePassword;                                                       // Return Automaticaly change password object
            }
            catch (Exception ex)
            {
                Transaction_Command = null;                                                            // SQL Command free

                if (Data_Reader != null)                                                    // Close Data reader
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();                                                     // Close SqlConnection
                SQL_Connection.Dispose();                                                   // Destroy SqlConnection

                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_AUTOPASSWORDLOAD, ex.Message, ex.StackTrace));      // Log information about error
                throw ex;
            }

        }

        /// <summary>
        /// Writes automatic password change settings to database
        /// </summary>
        internal static void SaveAccountAutomaticalChangePassword(BelveVex.AutomaticallyChangePassword changePassword, bool updateObject)
        {
            // Writes automatic password change settings on their own, with five arguments for both
            // create and update.
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            SqlCommand Transaction_Command;
            try
            {
                SQL_Connection.Open();
                string acDay = changePassword.Day.ToString();
                string acType = ((int)changePassword.Type).ToString();
                string query = String.Empty;
                if (updateObject)    // Update existing settings
                {
                    // Arguments: quoted GUID, Enabled as '0' or '1', ChangeTime turned to text and
                    // sent as a quoted literal, unlike the unquoted change time in the folder and
                    // account templates, then day and type as numbers.
                    query = String.Format(Properties.Resources.SP_UPDATEACP,
                        SetStringWithQuotes(changePassword.Guid), SetBooleanString(changePassword.Enabled), SetStringWithQuotes(changePassword.ChangeTime.ToString()),
                        acDay, acType);
                }
                else                    // Create new settings
                {
                    query = String.Format(Properties.Resources.SP_CREATEACP,
                        SetStringWithQuotes(changePassword.Guid), SetBooleanString(changePassword.Enabled), SetStringWithQuotes(changePassword.ChangeTime.ToString()),
                        acDay, acType);
                }

                Transaction_Command = new SqlCommand(query, SQL_Connection);                 // Create new sql command
                Transaction_Command.ExecuteNonQuery();     // Execute sql command
                Transaction_Command = null;
                SQL_Connection.Close();                    // Close Connection
                SQL_Connection.Dispose();                  // Destroy SQL Connection
            }
            catch (Exception ex)
            {
                Transaction_Command = null;
                SQL_Connection.Close();                    // Close Connection
                SQL_Connection.Dispose();                  // Destroy SQL Connection
                // Logged with the automatic change resource and rethrown.
                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_AUTOPASSWORD, ex.Message, ex.StackTrace));
                throw ex;
            }
        }

        /// <summary>
        /// Adds managed system to database
        /// </summary>
        /// <param name="system"> System object</param>
        internal static void SaveManagedSystem(BelveVex.ManagedSystem system)
        {
            SqlCommand _TransactionCommand;
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            try
            {
                SQL_Connection.Open();
                // Only creation is offered. GUID and parent GUID are quoted; name and description
                // are escaped without quotes, so the template supplies those.
                string query = String.Format(Properties.Resources.SP_CREATEMANAGEDSYSTEM, SetStringWithQuotes(system.Guid), 
                    SetStringWithQuotesQ(system.Name), SetStringWithQuotes(system.ParentGuid), SetStringWithQuotesQ(system.description));
                _TransactionCommand = new SqlCommand(query, SQL_Connection);                 // Create new sql command
                _TransactionCommand.ExecuteNonQuery();                                                // Execute sql command
                _TransactionCommand = null;
                SQL_Connection.Close();
                SQL_Connection.Dispose();
            }
            catch (Exception ex)
            {
                _TransactionCommand = null;

                SQL_Connection.Close();
                SQL_Connection.Dispose();

                // Logged with the managed system resource and rethrown.
                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_MANAGEDSYSTEM, ex.Message, ex.StackTrace));      // Log information about error
                throw ex;
            }
        }

        /// <summary>
        /// Finds managed system by name
        /// </summary>
        /// <param name="name">Name of managed system</param>
        /// <returns>Managed Systems</returns>
        internal static IEnumerable<BelveVex.ManagedSystem> FindManagedSystems(string name, UserAccount userAccount)
        {
            List<BelveVex.ManagedSystem> systemsList;                                       // Lists for storing objects from database
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            SqlCommand Transaction_Command;                                                           // Command to database
            SqlDataReader Data_Reader = null;                                                      // Objects for storing readed data
            try
            {
                SQL_Connection.Open();                                                      // Open SqlConnection
                // Create lists
                systemsList = new List<BelveVex.ManagedSystem>();

                // The name is escaped without quotes before it reaches SP_FINDMANAGEDSYSTEMS.
                string query = String.Format(Properties.Resources.SP_FINDMANAGEDSYSTEMS, SetStringWithQuotesQ(name));
                Transaction_Command = new SqlCommand(query, SQL_Connection);       // Create new sql command
                Data_Reader = Transaction_Command.ExecuteReader();                  // Execute sql command and return data reader

                while (Data_Reader.Read())                                              // Add all readed values to list
                {
                    // Constructor order: name, parent GUID, GUID, description, then userAccount.
                    systemsList.Add(new BelveVex.ManagedSystem(Data_Reader["system_name"].ToString(), Data_Reader["system_parentguid"].ToString(),
                        Data_Reader["system_guid"].ToString(), Data_Reader["system_description"].ToString(), userAccount));
                }

                Transaction_Command = null;
                if (Data_Reader != null)                                                    // Close Data reader
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();                                                     // Close SQL connection
                SQL_Connection.Dispose();                                                   // Destroy SqlConnection

                return systemsList;                               // return managed systems
            }
            catch (Exception ex)
            {
                Transaction_Command = null;
                if (Data_Reader != null)                                                    // Close Data reader
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();                                                     // Close SQL connection
                SQL_Connection.Dispose();                                                   // Destroy SqlConnection
                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_MANAGEDSYSTEMS, ex.Message, ex.StackTrace));
                throw ex;
            }
        }

        /// <summary>
        /// Delete manged system by ID
        /// </summary>
        /// <param name="guid">Guid of managed system</param>
        internal static void DeleteManagedSystem(string guid)
        {
            SqlCommand Transaction_Command;
            string query;
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            try
            {
                SQL_Connection.Open();
                // Identified only by its quoted GUID.
                query = String.Format(Properties.Resources.SP_DELETEMANAGEDSYSTEM, SetStringWithQuotes(guid));
                Transaction_Command = new SqlCommand(query, SQL_Connection);                 // Create new sql command
                Transaction_Command.ExecuteNonQuery();     // Execute sql command
                Transaction_Command = null;
                SQL_Connection.Close();
                SQL_Connection.Dispose();
            }
            catch (Exception ex)
            {
                Transaction_Command = null;
                SQL_Connection.Close();
                SQL_Connection.Dispose();
                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_MANAGEDSYSTEMSDELETE, ex.Message, ex.StackTrace));     // Log information about error
                throw ex;
            }
        }

        /// <summary>
        /// Gets audit entries from database
        /// </summary>
        /// <param name="objectGuid">object guid</param>
        /// <returns>returns list of audit entries</returns>
        internal static IEnumerable<BelveVex.AUDIT_ENTRY> GetAuditEntries(string objectGuid)
        {
            List<BelveVex.AUDIT_ENTRY> auditList;
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            SqlCommand Transaction_Command;
            SqlDataReader Data_Reader = null;
            try
            {
               
                SQL_Connection.Open();
                auditList = new List<BelveVex.AUDIT_ENTRY>();
                // Reads the audit rows of one object by its quoted GUID.
                string query = String.Format(Properties.Resources.SP_FINDAUDIT, SetStringWithQuotes(objectGuid));
                Transaction_Command = new SqlCommand(query, SQL_Connection);
                Data_Reader = Transaction_Command.ExecuteReader();

                while (Data_Reader.Read())
                {
                    // A new entry per row, so every list element keeps its own values.
                    BelveVex.AUDIT_ENTRY entry = new BelveVex.AUDIT_ENTRY();

                    entry.operationtext = Data_Reader["description"].ToString();
                    // SaveAudit stores timestamps in UTC; Convert.ToDateTime yields a value of
                    // Kind Unspecified, which ToLocalTime treats as UTC, so an entry saved at
                    // 10:00 UTC reads back as 12:00 on a server two hours ahead.
                    entry.timestamp = Convert.ToDateTime(Data_Reader["timestamp"]).ToLocalTime();
                    entry.username = Data_Reader["username"].ToString();
                    // success is read through IsValueTrue, so NULL or anything other than 1 or
                    // true counts as a failed operation.
                    entry.success = IsValueTrue(Data_Reader["success"].ToString());
                    entry.checkout_reason = Data_Reader["reason"].ToString();
                    auditList.Add(entry);
                }

                Transaction_Command = null;

                if (Data_Reader != null)
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();
                SQL_Connection.Dispose();
                return auditList;
            }

            catch (Exception ex)
            {
                Transaction_Command = null;

                if (Data_Reader != null)
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();
                SQL_Connection.Dispose();
                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_AUDIT, ex.Message, ex.StackTrace));      // Log information about error

                throw ex;
            }
        }

        /// <summary>
        /// Saves audit entry
        /// </summary>
        /// <param name="entry">audit entry object</param>
        /// <param name="objectGuid">object guid</param>
        /// <param name="state">state of the entry (actual vs history)</param>
        internal static void SaveAudit(BelveVex.AUDIT_ENTRY entry, string objectGuid, AuditState state)
        {
            SqlCommand Transaction_Command;
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            try
            {
                // Insert records
                SQL_Connection.Open();                 // Create new connection

                // entry.timestamp is converted to UTC: a Local or Unspecified value is shifted by
                // the server's offset, a Utc value stays as it is.
                DateTime alteredTime = entry.timestamp.ToUniversalTime();
                
                string time = SetStringWithQuotes(alteredTime.ToString(LogWriter.GetDateTimeFormat()));

                // A null or empty object GUID becomes an empty argument, otherwise a quoted
                // literal.
                objectGuid = !String.IsNullOrEmpty(objectGuid) ? SetStringWithQuotes(objectGuid) : String.Empty;
                // Arguments: object GUID, time, username, operation text, success as '0' or '1',
                // checkout reason and the state as its number; username, text and reason are
                // escaped without quotes.
                string query = String.Format(Properties.Resources.SP_CREATEAUDIT, objectGuid, time, SetStringWithQuotesQ(entry.username),
                    SetStringWithQuotesQ(entry.operationtext), SetBooleanString(entry.success), SetStringWithQuotesQ(entry.checkout_reason), ((int)state).ToString());        // Create query
                Transaction_Command = new SqlCommand(query, SQL_Connection);                 // Create new sql command
                Transaction_Command.ExecuteNonQuery();     // Execute sql command
                Transaction_Command = null;
                SQL_Connection.Close();            // Close SQL connection with autocommit
                SQL_Connection.Dispose();          // Destroy connection
            }
            catch (Exception ex)
            {
                Transaction_Command = null;
                SQL_Connection.Close();            // Close SQL connection with autocommit
                SQL_Connection.Dispose();          // Destroy connection
                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_AUDITSAVE, ex.Message, ex.StackTrace));     // Log information
                throw ex;
            }
        }

        /// <summary>
        /// Saves user activity with account that was taken by user
        /// </summary>
        /// <param name="objGuid">account guid</param>
        /// <param name="type">type of the activity (account checkout/password change)</param>
        /// <param name="time">date and time when the activity ends</param>
        internal static void SaveUserActivity(string objGuid, ManagedObjectType type, DateTime time)
        {
            // Adds one task row with the object GUID, the activity type as its number and the end
            // time in UTC.
            SqlCommand Transaction_Command;
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            try
            {
                // Insert records
                SQL_Connection.Open();                 // Create new connection

                // AccountCheckOut and GetNextPasswordChangeTime already pass UTC values, which
                // ToUniversalTime leaves as they are.
                DateTime alteredTime = time.ToUniversalTime();

                // The time is formatted with LogWriter's date format and quoted, the same way the
                // other task methods write their times.
                string stime = SetStringWithQuotes(alteredTime.ToString(LogWriter.GetDateTimeFormat()));

                string query = String.Format(Properties.Resources.SP_CREATETASK, SetStringWithQuotes(objGuid), ((int)type).ToString(), stime);        // Create query
                Transaction_Command = new SqlCommand(query, SQL_Connection);                 // Create new sql command
                Transaction_Command.ExecuteNonQuery();     // Execute sql command
                Transaction_Command = null;
                SQL_Connection.Close();            // Close SQL connection with autocommit
                SQL_Connection.Dispose();          // Destroy connection
            }
            catch (Exception ex)
            {
                Transaction_Command = null;
                SQL_Connection.Close();            // Close SQL connection with autocommit
                SQL_Connection.Dispose();          // Destroy connection
                // Logged with the task resource and rethrown.
                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_TASK, ex.Message, ex.StackTrace));     // Log information
                throw ex;
            }
        }

        /// <summary>
        /// Updates user activity time
        /// </summary>
        /// <param name="objGuid">account guid</param>
        /// <param name="type">type of the activity</param>
        /// <param name="updtype">type of the update (time is written only when database time is updated)</param>
        /// <param name="reason">reason of the activity's updating</param>
        /// <param name="time">date and time when the activity ends</param>
        internal static void UpdateUserActivity(string objGuid, ManagedObjectType type, TaskReason updtype, TaskReason reason, DateTime time)
        {
            SqlCommand Transaction_Command;
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            try
            {
                // Insert records
                SQL_Connection.Open();                 // Create new connection

                string stime;

                // Only an UpdateDatabase update writes a time; any other updtype sends an empty
                // argument in the time slot and time is ignored.
                if (updtype != TaskReason.UpdateDatabase)
                {
                    stime = String.Empty;
                }
                else
                {
                    DateTime alteredTime = time.ToUniversalTime();
                    stime = SetStringWithQuotes(alteredTime.ToString(LogWriter.GetDateTimeFormat()));
                }

                // Arguments: quoted object GUID, then activity type, update type and reason as
                // their numbers, then the time or nothing.
                string query = String.Format(Properties.Resources.SP_UPDATETASK, SetStringWithQuotes(objGuid), ((int)type).ToString(), 
                    ((int)updtype).ToString(), ((int)reason).ToString(), stime);        // Create query
                Transaction_Command = new SqlCommand(query, SQL_Connection);                 // Create new sql command
                Transaction_Command.ExecuteNonQuery();     // Execute sql command
                Transaction_Command = null;
                SQL_Connection.Close();            // Close SQL connection with autocommit
                SQL_Connection.Dispose();          // Destroy connection
            }
            catch (Exception ex)
            {
                Transaction_Command = null;
                SQL_Connection.Close();            // Close SQL connection with autocommit
                SQL_Connection.Dispose();          // Destroy connection
                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_TASKUPDATE, ex.Message, ex.StackTrace));     // Log information
                throw ex;
            }
        }

        /// <summary>
        /// Updates user activity time
        /// </summary>
        /// <param name="objGuid">account guid</param>
        /// <param name="type">type of the activity</param>
        /// <param name="updtype">type of the update (time is written only when database time is updated)</param>
        /// <param name="time">date and time when the activity ends</param>
        internal static void UpdateUserActivity(string objGuid, ManagedObjectType type, TaskReason updtype, DateTime time)
        {
            // Variant without a reason argument; otherwise the same time rule as the five-argument
            // overload.
            SqlCommand Transaction_Command;
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            try
            {
                SQL_Connection.Open();                 // Create new connection

                string stime;

                if (updtype != TaskReason.UpdateDatabase)
                {
                    stime = String.Empty;
                }
                else
                {
                    DateTime alteredTime = time.ToUniversalTime();
                    stime = SetStringWithQuotes(alteredTime.ToString(LogWriter.GetDateTimeFormat()));
                }

                // The fixed Pending value fills the third slot and updtype the fourth, the slot
                // the five-argument overload gives to reason.
                string query = String.Format(Properties.Resources.SP_UPDATETASK, SetStringWithQuotes(objGuid), ((int)type).ToString(),
                    ((int)TaskReason.Pending).ToString(), ((int)updtype).ToString(), stime);        // Create query
                Transaction_Command = new SqlCommand(query, SQL_Connection);                 // Create new sql command
                Transaction_Command.ExecuteNonQuery();     // Execute sql command
                Transaction_Command = null;
                SQL_Connection.Close();            // Close SQL connection with autocommit
                SQL_Connection.Dispose();          // Destroy connection
            }
            catch (Exception ex)
            {
                Transaction_Command = null;
                SQL_Connection.Close();            // Close SQL connection with autocommit
                SQL_Connection.Dispose();          // Destroy connection
                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_TASKUPDATE, ex.Message, ex.StackTrace));     // Log information
                throw ex;
            }
        }

        /// <summary>
        /// Gets user activity collection on a managed system
        /// </summary>
        /// <param name="state">state of the activity</param>
        /// <param name="userAccount">userAccount object</param>
        /// <returns>returns list of user activities on a managed system</returns>
        internal static List<BelveVex.SystemTask> GetManagedSystemTasks(TaskReason state, UserAccount userAccount)
        {
            List<BelveVex.SystemTask> SystemTasks;
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            SqlCommand Transaction_Command;
            SqlDataReader Data_Reader = null;
            try
            {
                SQL_Connection.Open();
                SystemTasks = new List<BelveVex.SystemTask>();
                
                // The current UTC time, formatted like stored task times, is the last argument;
                // the first two are always an empty string and 0.
                String current = DateTime.UtcNow.ToString(LogWriter.GetDateTimeFormat());
                string query = String.Format(Properties.Resources.SP_FINDMANAGEDSYSTEMTASKS, String.Empty, 0.ToString(), ((int)state).ToString(), SetStringWithQuotes(current));
                Transaction_Command = new SqlCommand(query, SQL_Connection);
                Data_Reader = Transaction_Command.ExecuteReader();

                // Rows are grouped per account: each row's system joins the task whose AccountGuid
                // equals account_guid ignoring case, or starts a new task. Rows (A, S1), (a, S2),
                // (B, S1) give two tasks: A with S1 and S2, and B with S1.
                while (Data_Reader.Read())
                {
                    bool systemExists = false;

                    // For every row the whole task list so far is scanned, so the work grows with
                    // rows times accounts.
                    for (int i = 0; i < SystemTasks.Count; i++)
                    {
                        if (SystemTasks[i].AccountGuid.ToLower() == Data_Reader["account_guid"].ToString().ToLower())
                        {
                            SystemTasks[i].AddSystem(
                                Data_Reader["system_guid"].ToString(),
                                Data_Reader["system_name"].ToString()
                                );
                            systemExists = true;
                        }
                    }
                    if (!systemExists)
                    {
                        // A new task's account is built from its GUID and userAccount only.
                        BelveVex.SystemTask task = new BelveVex.SystemTask(new BelveVex.Account(Data_Reader["account_guid"].ToString(), userAccount), userAccount);
                        task.AddSystem(Data_Reader["system_guid"].ToString(), Data_Reader["system_name"].ToString());
                        SystemTasks.Add(task);
                    }

                }

                Transaction_Command = null;

                if (Data_Reader != null)
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();
                SQL_Connection.Dispose();

                // Each task is loaded only after the reader and connection are closed; a failure
                // here still reaches the catch block, where closing both again has no effect.
                for (int i = 0; i < SystemTasks.Count; i++)
                {
                    SystemTasks[i].Load();
                }

                return SystemTasks;
            }

            catch (Exception ex)
            {
                Transaction_Command = null;

                if (Data_Reader != null)
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();
                SQL_Connection.Dispose();
                // Logged with the managed system task resource and rethrown.
                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_TASKMS, ex.Message, ex.StackTrace));
                throw ex;
            }
        }

        /// <summary>
        /// Gets user activity collection
        /// </summary>
        /// <param name="state">state of the activity</param>
        /// <param name="type">activity kind</param>
        /// <param name="time">current datetime of the server</param>
        /// <param name="userAccount">userAccount object</param>
        /// <returns>returns list of accounts</returns>
        internal static List<BelveVex.Account> GetUserTasks(TaskReason state, ManagedObjectType type, DateTime time, UserAccount userAccount)
        {
            List<BelveVex.Account> Accounts;
            
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            SqlCommand Transaction_Command;
            SqlDataReader Data_Reader = null;
            try
            {
                SQL_Connection.Open();
                Accounts = new List<BelveVex.Account>();
                // The given time is converted to UTC and quoted in LogWriter's format.
                String stime = SetStringWithQuotes(time.ToUniversalTime().ToString(LogWriter.GetDateTimeFormat()));
                // Arguments: an empty first argument, then activity type and state as numbers,
                // then the quoted time.
                string query = String.Format(Properties.Resources.SP_FINDACCOUNTTASKS, String.Empty, ((int)type).ToString(), ((int)state).ToString(), stime);
                Transaction_Command = new SqlCommand(query, SQL_Connection);
                Data_Reader = Transaction_Command.ExecuteReader();


                while (Data_Reader.Read())
                {
                    // Each account is built from account_guid and userAccount only.
                    Accounts.Add(new BelveVex.Account(Data_Reader["account_guid"].ToString(), userAccount));
                }

                Transaction_Command = null;

                if (Data_Reader != null)
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();
                SQL_Connection.Dispose();
                return Accounts;
            }

            catch (Exception ex)
            {
                Transaction_Command = null;

                if (Data_Reader != null)
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();
                SQL_Connection.Dispose();
                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_TASKA, ex.Message, ex.StackTrace));
                throw ex;
            }
        }

        internal static List<string> GetPAMVersion()
        {
            // Returns the setting_value of every row SP_FINDPAMVERSION yields for the version key,
            // in the query's order; ConvertDB compares the last element.
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            SqlCommand Transaction_Command;
            SqlDataReader Data_Reader = null;

            // The list is created before the try block, but on failure the exception is rethrown,
            // so a partly filled list never reaches the caller.
            List<string> versions = new List<string>();
            try
            {
                SQL_Connection.Open();
                string query = String.Format(Properties.Resources.SP_FINDPAMVERSION, Properties.Resources.STR_PAMVERSIONKEY);        // Create query
                Transaction_Command = new SqlCommand(query, SQL_Connection);                 // Create new sql command
                Data_Reader = Transaction_Command.ExecuteReader();

                while (Data_Reader.Read())
                {
                    versions.Add(Data_Reader["setting_value"].ToString());
                }

                Transaction_Command = null;

                if (Data_Reader != null)
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();
                SQL_Connection.Dispose();
                return versions;
            }
            catch (Exception ex)
            {
                Transaction_Command = null;

                if (Data_Reader != null)
                {
                    Data_Reader.Close();
                }

                SQL_Connection.Close();
                SQL_Connection.Dispose();
                LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_PAMVERSION, ex.Message, ex.StackTrace)); 
                // Rethrowing the same object keeps it a SqlException with its error number, which
                // ConvertDB tests to recognise a database without its tables.
                throw ex;
            }
        }

        /// <summary>
        /// Create discovery ID and save one to database
        /// </summary>
        internal static void CreateProcessTask()
        {
            // Starts a discovery run: draws a new five-letter run ID, opens the shared connection
            // and writes the run's control row; the connection stays open for the discovery calls
            // that follow until ClearProcessTask.
            string query = String.Empty;

            try
            {
                // Looking for unique ID
                uniqueID = GenerateRandomString(5);
                
                // A connection left from an earlier run is closed before the field is replaced.
                if (sqlConnection != null)
                {
                    sqlConnection.Close();
                }

                sqlConnection = new SqlConnection(GetConnectionString());

                sqlConnection.Open();
                // The statements are joined into one batch because @versionid, declared first,
                // exists only inside that batch; the later statements can use it only if all of
                // them run as one command.
                query += String.Format(@"DECLARE @versionid INTEGER" + Environment.NewLine, uniqueID);
                // SP_LOCK receives the StatusDiscovery type number, 0 and the run ID.
                query += String.Format(Properties.Resources.SP_LOCK, (int)TypeDiscovery.StatusDiscovery, 0, uniqueID);
                // The UPDATE stores @versionid on the run's container, found by the run ID and the
                // StatusDiscovery type.
                query += String.Format(@"UPDATE process_container SET container_currentver = @versionid WHERE container_id = '{0}' AND container_type= {1}",
                    uniqueID, (int)TypeDiscovery.StatusDiscovery, 0);
                SqlCommand SQL_Command = new SqlCommand(query, sqlConnection);
                SQL_Command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // Failures are rethrown as a plain Exception carrying the original message and the
                // original as inner exception.
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Generates random string of selected length 
        /// </summary>
        /// <param name="size">Length of string</param>
        /// <returns></returns>
        private static string GenerateRandomString(int size)
        {
            // A new Random is seeded from the current tick count cast to int, and each call builds
            // exactly size characters.
            Random rand = new Random((int)DateTime.Now.Ticks);
            StringBuilder builder = new StringBuilder(size + 1);
            // ch and end hold the character codes of 'A' and 'Z', 65 and 90, so range is 25.
            int ch = Convert.ToInt32('A');
            int end = Convert.ToInt32('Z');
            int range = end - ch;
            for (int i = 0; i < size; i++)
            {
                Double ran = rand.NextDouble();
                // Each character is ch plus a random fraction of range, truncated: NextDouble 0.5
                // gives 65 + 12.5 = 77.5, truncated to 77, the letter M; every character is an
                // uppercase letter.
                builder.Append(Convert.ToChar((int)(ch + (ran * range))));
            }
            return builder.ToString();
        }

        /// <summary>
        /// Clears Process Task for current server.
        /// </summary>
        internal static void ClearProcessTask()
        {
            try
            {
                // Closes and forgets the shared connection; the discovery methods cannot run again
                // until CreateProcessTask opens a new one. uniqueID keeps its value.
                if (sqlConnection != null)
                    sqlConnection.Close();
                sqlConnection = null;
                
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns status of discovery operation
        /// </summary>
        internal static BelveVex.DISCOVER_TYPE CheckDiscoveryStatus()
        {
            string query = String.Empty;

            try
            {
                // Reads the run's status row by the StatusDiscovery type and the current run ID on
                // the shared connection, so CreateProcessTask must have run first.
                query = String.Format(Properties.Resources.SP_GETSTATUSDISCOVER, (int)TypeDiscovery.StatusDiscovery, uniqueID);
                SqlDataReader SQL_Reader = null;
                SqlCommand _TransactionCommand = new SqlCommand(query, sqlConnection);
                SQL_Reader = _TransactionCommand.ExecuteReader();
                // If no row matches, Status and Description keep the defaults of a new
                // DISCOVER_TYPE; Type is set to StatusDiscovery in every case.
                DISCOVER_TYPE retObject = new DISCOVER_TYPE();

                while (SQL_Reader.Read())
                {
                    // process_status is parsed as an integer and cast to TypeDiscoveryStatus; text
                    // that is not a number makes int.Parse throw.
                    retObject.Status = (TypeDiscoveryStatus)int.Parse(SQL_Reader["process_status"].ToString());
                    retObject.Description = SQL_Reader["process_description"].ToString();
                }
                SQL_Reader.Close();
                retObject.Type = TypeDiscovery.StatusDiscovery;
                return retObject;
            }
            catch (Exception ex)
            {
                // Wrapped with the original as inner exception, as in the other discovery methods.
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Check is discovery canceled
        /// </summary>
        public static void CheckIfDiscoveryIsCancelled()
        {
            // Any status other than Cancelled returns normally; Cancelled turns into a
            // CancelException for the caller.
            BelveVex.DISCOVER_TYPE _DiscoverType = CheckDiscoveryStatus();
            if (_DiscoverType.Status == TypeDiscoveryStatus.Cancelled)
            {
                throw new CancelException();
            }
        }

        /// <summary>
        /// Changes discovery status
        /// </summary>
        /// <param name="status">status</param>
        /// <param name="description">Status description</param>
        internal static void StatusChanged(BelveVex.TypeDiscoveryStatus status, string description = "")
        {
            string query;

            try
            {
                // Cancellation is sticky: once the run is Cancelled, only a Complited status is
                // still written and every other change returns without writing. After
                // CancelDiscovery, a second Cancelled writes nothing, while Complited is written.
                DISCOVER_TYPE discover = CheckDiscoveryStatus();
                if ((discover.Status == TypeDiscoveryStatus.Cancelled) && (status != TypeDiscoveryStatus.Complited)) return;
                query = String.Empty;
                // Arguments: status number, description escaped without quotes, StatusDiscovery
                // type number and the run ID.
                query = String.Format(Properties.Resources.SP_CHANGESTATUSCONTAINER, (int)status, EscapeQuotes(description), (int)TypeDiscovery.StatusDiscovery, uniqueID);
                SqlCommand _TransactionCommand = new SqlCommand(query, sqlConnection);
                _TransactionCommand.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Cancels discovery operation
        /// </summary>
        internal static void CancelDiscovery()
        {
            // Goes through StatusChanged, so a run that is already cancelled is not written again.
            StatusChanged(BelveVex.TypeDiscoveryStatus.Cancelled, "Discovery cancelled!");
        }

        /// <summary>
        /// Sends request to database for discovery elements creation
        /// </summary>
        /// <param name="containerid">ID of container to be created</param>
        /// <param name="parentcontainerid">ID of parent container</param>
        /// <param name="type">Type of container</param>
        /// <param name="status">Status of container</param>
        /// <param name="description">Container description</param>
        internal static void CreateDiscoverItem(String containerid, String parentcontainerid, TypeDiscovery type, TypeDiscoveryStatus status, 
            String description)
        {
            string query = String.Empty;

            try
            {
                // The three strings are escaped but not quoted, and a null becomes an empty
                // argument because String.Format renders null as empty; the run ID comes last and
                // ties the item to the current run.
                query = String.Format(Properties.Resources.SP_CREATEDISCOVERITEM, EscapeQuotes(containerid), EscapeQuotes(parentcontainerid), (int)type, (int)status, EscapeQuotes(description), 
                    uniqueID);
                SqlCommand _TransactionCommand = new SqlCommand(query, sqlConnection);
                _TransactionCommand.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        internal static List<BelveVex.DISCOVER_TYPE> GetDiscoveryItems(TypeDiscovery type)
        {
            List<BelveVex.DISCOVER_TYPE> retList = new List<BelveVex.DISCOVER_TYPE>();
            try
            {
                string query = String.Empty;
                // Only items of this type from the current run are read.
                query = String.Format(Properties.Resources.SP_GETDISCOVERITEM, (int)type, uniqueID);
                SqlDataReader SQL_Reader = null;
                SqlCommand _TransactionCommand = new SqlCommand(query, sqlConnection);
                SQL_Reader = _TransactionCommand.ExecuteReader();
                DISCOVER_TYPE _DiscoverType = new DISCOVER_TYPE();
                while (SQL_Reader.Read())
                {
                    _DiscoverType.ID = SQL_Reader["container_id"].ToString();
                    _DiscoverType.Name = SQL_Reader["container_name"].ToString();
                    _DiscoverType.Description = SQL_Reader["process_description"].ToString();
                    // A status that is not an integer makes int.Parse throw, turning the whole
                    // call into an exception rather than skipping the row.
                    _DiscoverType.Status = (TypeDiscoveryStatus)int.Parse(SQL_Reader["process_status"].ToString());   
                    _DiscoverType.Type = type;
                    retList.Add(_DiscoverType);
                }
                SQL_Reader.Close();
                return retList;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns all discovery containers with particular parent ID
        /// </summary>
        /// <param name="guid">Parent container ID</param>
        internal static List<BelveVex.DISCOVER_TYPE> GetDiscoveryItems(string guid)
        {
            List<BelveVex.DISCOVER_TYPE> retList = new List<BelveVex.DISCOVER_TYPE>();

            try
            {
                string query = String.Empty;

                // Selects System items under the given parent container in the current run; the
                // parent ID is escaped without quotes.
                query = String.Format(Properties.Resources.SP_GETDISCOVERITEMS, (int)TypeDiscovery.System, EscapeQuotes(guid), uniqueID);

                SqlDataReader SQL_Reader = null;
                SqlCommand _TransactionCommand = new SqlCommand(query, sqlConnection);
                SQL_Reader = _TransactionCommand.ExecuteReader();
                DISCOVER_TYPE _DiscoverType = new DISCOVER_TYPE();

                while (SQL_Reader.Read())
                {
                    // Each item's ID is the parent ID passed in, not a column value.
                    _DiscoverType.ID = guid;
                    _DiscoverType.Name = SQL_Reader["container_name"].ToString();
                    _DiscoverType.Description = SQL_Reader["process_description"].ToString();
                    _DiscoverType.Status = (TypeDiscoveryStatus)int.Parse(SQL_Reader["process_status"].ToString());
                    _DiscoverType.Type = TypeDiscovery.System;
                    retList.Add(_DiscoverType);                     // Add item to list object
                }

                SQL_Reader.Close();
                return retList;                                     // Return items list
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns all DISCOVER_TYPE objects
        /// </summary>
        /// <returns></returns>
        internal static List<BelveVex.DISCOVER_TYPE> GetDISCOVER_TYPEItems()
        {
            // Returns the containers of the current run; here the run ID comes first in the
            // arguments, before the StatusDiscovery type number.
            List<BelveVex.DISCOVER_TYPE> retList = new List<BelveVex.DISCOVER_TYPE>();
            string query = string.Empty;
            query = string.Format(Properties.Resources.SQLQUERY_GETDISCOVER_TYPEITEMS, uniqueID, (int)TypeDiscovery.StatusDiscovery);
            SqlDataReader SQL_Reader = null;
            // No outer try block: a failure in the query reaches the caller as the original
            // exception, not wrapped.
            SqlCommand _TransactionCommand = new SqlCommand(query, sqlConnection);
            SQL_Reader = _TransactionCommand.ExecuteReader();
            DISCOVER_TYPE _DiscoverType = new DISCOVER_TYPE();
            while (SQL_Reader.Read())
            {
                // A row whose status or type is not an integer is skipped by the empty catch, so
                // the list holds only rows that parsed fully.
                try
                {
                    _DiscoverType.ID = SQL_Reader["container_id"].ToString();
                    _DiscoverType.Name = SQL_Reader["container_name"].ToString();
                    _DiscoverType.Description = SQL_Reader["process_description"].ToString();
                    _DiscoverType.Status = (TypeDiscoveryStatus)int.Parse(SQL_Reader["process_status"].ToString());
                    _DiscoverType.Type = (TypeDiscovery)int.Parse(SQL_Reader["container_type"].ToString());
                    retList.Add(_DiscoverType);
                }
                catch{}
            }
            SQL_Reader.Close();
            return retList;
        }

        /// <summary>
        /// Saves node
        /// </summary>
        internal static void SaveNode(string guid, string name)
        {
            // Runs one non-query on its own connection; any failure is swallowed after the
            // connection is disposed, so callers get no exception and nothing is logged.
            SqlCommand Transaction_Command;
            string query = String.Format("", guid, name);
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            try
            {
                SQL_Connection.Open();
                Transaction_Command = new SqlCommand(query, SQL_Connection);
                Transaction_Command.ExecuteNonQuery();
                Transaction_Command = null;
                SQL_Connection.Close();
                SQL_Connection.Dispose();
            }
            catch (Exception)
            {
                SQL_Connection.Dispose();
            }
        }

        /// <summary>
        /// Saves element of node
        /// </summary>
        internal static void SaveElement(string guid, string nodeGuid, string name)
        {
            // Same handling as SaveNode: a failure is swallowed after the connection is disposed,
            // with no log entry.
            SqlCommand Transaction_Command;
            string query = String.Format("", guid, nodeGuid, name);
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            try
            {
                SQL_Connection.Open();
                Transaction_Command = new SqlCommand(query, SQL_Connection);
                Transaction_Command.ExecuteNonQuery();
                Transaction_Command = null;
                SQL_Connection.Close();
                SQL_Connection.Dispose();
            }
            catch (Exception)
            {
                SQL_Connection.Dispose();
            }
        }

        /// <summary>
        /// Saves access of role to element
        /// </summary>
        internal static void SaveElementAccess(string roleGuid, string elementGuid, int type)
        {
            // Same handling as SaveNode; type is passed to the format as a plain int.
            SqlCommand Transaction_Command;
            string query = String.Format("", roleGuid, elementGuid, type);
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            try
            {
                SQL_Connection.Open();
                Transaction_Command = new SqlCommand(query, SQL_Connection);
                Transaction_Command.ExecuteNonQuery();
                Transaction_Command = null;
                SQL_Connection.Close();
                SQL_Connection.Dispose();
            }
            catch (Exception)
            {
                SQL_Connection.Dispose();
            }
        }

        internal static void DeleteNode(string guid)
        {
            // Same single non-query pattern; failures are swallowed.
            SqlCommand Transaction_Command;
            string query = String.Format("", guid);
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            try
            {
                SQL_Connection.Open();
                Transaction_Command = new SqlCommand(query, SQL_Connection);
                Transaction_Command.ExecuteNonQuery();
                Transaction_Command = null;
                SQL_Connection.Close();
                SQL_Connection.Dispose();
            }
            catch (Exception)
            {
                SQL_Connection.Dispose();
            }
        }

        internal static void DeleteElement(string guid)
        {
            // Same single non-query pattern; failures are swallowed.
            SqlCommand Transaction_Command;
            string query = String.Format("", guid);
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            try
            {
                SQL_Connection.Open();
                Transaction_Command = new SqlCommand(query, SQL_Connection);
                Transaction_Command.ExecuteNonQuery();
                Transaction_Command = null;
                SQL_Connection.Close();
                SQL_Connection.Dispose();
            }
            catch (Exception)
            {
                SQL_Connection.Dispose();
            }
        }

        internal static void DeleteNodeElements(string guid)
        {
            // Same single non-query pattern; failures are swallowed.
            SqlCommand Transaction_Command;
            string query = String.Format("", guid);
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            try
            {
                SQL_Connection.Open();
                Transaction_Command = new SqlCommand(query, SQL_Connection);
                Transaction_Command.ExecuteNonQuery();
                Transaction_Command = null;
                SQL_Connection.Close();
                SQL_Connection.Dispose();
            }
            catch (Exception)
            {
                SQL_Connection.Dispose();
            }
        }

        internal static void DeleteElementAccesses(string guid)
        {
            // Same single non-query pattern; failures are swallowed.
            SqlCommand Transaction_Command;
            string query = String.Format("", guid);
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            try
            {
                SQL_Connection.Open();
                Transaction_Command = new SqlCommand(query, SQL_Connection);
                Transaction_Command.ExecuteNonQuery();
                Transaction_Command = null;
                SQL_Connection.Close();
                SQL_Connection.Dispose();
            }
            catch (Exception)
            {
                SQL_Connection.Dispose();
            }
        }

        internal static void DeleteNodeAccesses(string guid)
        {
            // Same single non-query pattern; failures are swallowed.
            SqlCommand Transaction_Command;
            string query = String.Format("", guid);
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            try
            {
                SQL_Connection.Open();
                Transaction_Command = new SqlCommand(query, SQL_Connection);
                Transaction_Command.ExecuteNonQuery();
                Transaction_Command = null;
                SQL_Connection.Close();
                SQL_Connection.Dispose();
            }
            catch (Exception)
            {
                SQL_Connection.Dispose();
            }
        }

        internal static void DeleteRoleAccesses(string guid)
        {
            // Same single non-query pattern; failures are swallowed.
            SqlCommand Transaction_Command;
            string query = String.Format("", guid);
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            try
            {
                SQL_Connection.Open();
                Transaction_Command = new SqlCommand(query, SQL_Connection);
                Transaction_Command.ExecuteNonQuery();
                Transaction_Command = null;
                SQL_Connection.Close();
                SQL_Connection.Dispose();
            }
            catch (Exception)
            {
                SQL_Connection.Dispose();
            }
        }

        /// <summary>
        /// Saves access of role to node
        /// </summary>
        internal static void SaveNodeAccess(string roleGuid, string nodeGuid, int type)
        {
            // Same handling as SaveElementAccess, for a node instead of an element.
            SqlCommand Transaction_Command;
            string query = String.Format("", roleGuid, nodeGuid, type);
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            try
            {
                SQL_Connection.Open();
                Transaction_Command = new SqlCommand(query, SQL_Connection);
                Transaction_Command.ExecuteNonQuery();
                Transaction_Command = null;
                SQL_Connection.Close();
                SQL_Connection.Dispose();
            }
            catch (Exception)
            {
                SQL_Connection.Dispose();
            }
        }

        /// <summary>
        /// Updates access of role to node
        /// </summary>
        internal static void UpdateNodeAccess(string roleGuid, string nodeGuid, int type)
        {
            // Same handling as SaveNodeAccess; failures are swallowed.
            SqlCommand Transaction_Command;
            string query = String.Format("", roleGuid, nodeGuid, type);
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            try
            {
                SQL_Connection.Open();
                Transaction_Command = new SqlCommand(query, SQL_Connection);
                Transaction_Command.ExecuteNonQuery();
                Transaction_Command = null;
                SQL_Connection.Close();
                SQL_Connection.Dispose();
            }
            catch (Exception)
            {
                SQL_Connection.Dispose();
            }
        }

        /// <summary>
        /// Updates access of role to element
        /// </summary>
        internal static void UpdateElementAccess(string roleGuid, string elementGuid, BelveVex.TypeAccess type)
        {
            // The TypeAccess value is passed as its integer; failures are swallowed as in the
            // other access writers.
            SqlCommand Transaction_Command;
            string query = String.Format("", roleGuid, elementGuid, (int)type);
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            try
            {
                SQL_Connection.Open();
                Transaction_Command = new SqlCommand(query, SQL_Connection);
                Transaction_Command.ExecuteNonQuery();
                Transaction_Command = null;
                SQL_Connection.Close();
                SQL_Connection.Dispose();
            }
            catch (Exception)
            {
                SQL_Connection.Dispose();
            }
        }

        internal static void SaveNode(BelveVex.Node node)
        {
            // Passes the node's Guid and Name on to the string overload.
            SaveNode(node.Guid, node.Name);
        }

        internal static void SaveElement(BelveVex.Element element)
        {
            // Passes the element's Guid, GuidNode and Name on to the string overload.
            SaveElement(element.Guid, element.GuidNode, element.Name);
        }

        internal static void SaveElementAccess(BelveVex.ElementAccess access)
        {
            // Passes role GUID, element GUID and the access type as an int on to the string
            // overload.
            SaveElementAccess(access.GuidRole, access.GuidElement, (int)access.Type);
        }

        /// <summary>
        /// Returns accesses of roles to node
        /// </summary>
        internal static List<BelveVex.NodeAccess> GetNodeAccessesByNode(string nodeGuid)
        {
            // On any failure the connection is disposed and whatever was collected so far is
            // returned, so an error shows up as a shorter or empty list rather than an exception.
            string query = String.Format("", nodeGuid);
            List<BelveVex.NodeAccess> result = new List<BelveVex.NodeAccess>();
            SqlDataReader Data_Reader = null;
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            try
            {
                SQL_Connection.Open();
                SqlCommand Transaction_Command = new SqlCommand(query, SQL_Connection);
                Data_Reader = Transaction_Command.ExecuteReader();
                while (Data_Reader.Read())
                {
                    result.Add(new BelveVex.NodeAccess((BelveVex.TypeAccess)int.Parse(Data_Reader[""].ToString()), Data_Reader[""].ToString(), nodeGuid));
                }
                Transaction_Command = null;
                if (Data_Reader != null)
                {
                    Data_Reader.Close();
                }
                SQL_Connection.Close();
                SQL_Connection.Dispose();
                return result;
            }
            catch (Exception)
            {
                SQL_Connection.Dispose();
                return result;
            }
        }

        /// <summary>
        /// Returns node by it's guid
        /// </summary>
        internal static BelveVex.Node GetNodeByGuid(string guid)
        {
            // Returns null when no row is read or when a failure occurs; if several rows are read,
            // the last one decides the result.
            string query = String.Format("", guid);
            BelveVex.Node result = null;
            SqlDataReader Data_Reader = null;
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            try
            {
                SQL_Connection.Open();
                SqlCommand Transaction_Command = new SqlCommand(query, SQL_Connection);
                Data_Reader = Transaction_Command.ExecuteReader();
                while (Data_Reader.Read())
                {
                    result = new BelveVex.Node(Data_Reader[""].ToString(), guid);
                }
                Transaction_Command = null;
                if (Data_Reader != null)
                {
                    Data_Reader.Close();
                }
                SQL_Connection.Close();
                SQL_Connection.Dispose();
                return result;
            }
            catch (Exception)
            {
                SQL_Connection.Dispose();
                return result;
            }
        }

        /// <summary>
        /// Returns accesses of roles to element
        /// </summary>
        internal static List<BelveVex.ElementAccess> GetElementAccessesByElement(string elementGuid)
        {
            // Failures return the list collected so far, as in GetNodeAccessesByNode.
            string query = String.Format("", elementGuid);
            List<BelveVex.ElementAccess> result = new List<BelveVex.ElementAccess>();
            SqlDataReader Data_Reader = null;
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            try
            {
                SQL_Connection.Open();
                SqlCommand Transaction_Command = new SqlCommand(query, SQL_Connection);
                Data_Reader = Transaction_Command.ExecuteReader();
                while (Data_Reader.Read())
                {
                    result.Add(new BelveVex.ElementAccess((BelveVex.TypeAccess)int.Parse(Data_Reader[""].ToString()), Data_Reader[""].ToString(), elementGuid));
                }
                Transaction_Command = null;
                if (Data_Reader != null)
                {
                    Data_Reader.Close();
                }
                SQL_Connection.Close();
                SQL_Connection.Dispose();
                return result;
            }
            catch (Exception)
            {
                SQL_Connection.Dispose();
                return result;
            }
        }

        /// <summary>
        /// Returns elements of node
        /// </summary>
        internal static List<BelveVex.Element> GetNodeElements(string nodeGuid)
        {
            // Failures return the list collected so far; every element gets nodeGuid as its node.
            string query = String.Format("", nodeGuid);
            List<BelveVex.Element> result = new List<BelveVex.Element>();
            SqlDataReader Data_Reader = null;
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            try
            {
                SQL_Connection.Open();
                SqlCommand Transaction_Command = new SqlCommand(query, SQL_Connection);
                Data_Reader = Transaction_Command.ExecuteReader();
                while (Data_Reader.Read())
                {
                    result.Add(new BelveVex.Element(Data_Reader[""].ToString(), Data_Reader[""].ToString(), nodeGuid));
                }
                Transaction_Command = null;
                if (Data_Reader != null)
                {
                    Data_Reader.Close();
                }
                SQL_Connection.Close();
                SQL_Connection.Dispose();
                return result;
            }
            catch (Exception)
            {
                SQL_Connection.Dispose();
                return result;
            }
        }

        /// <summary>
        /// Returns accesses of role to elements
        /// </summary>
        internal static List<BelveVex.ElementAccess> GetElementAccessesByRole(string roleGuid)
        {
            // Failures return the list collected so far; every access gets roleGuid as its role.
            string query = String.Format("", roleGuid);
            List<BelveVex.ElementAccess> result = new List<BelveVex.ElementAccess>();
            SqlDataReader Data_Reader = null;
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            try
            {
                SQL_Connection.Open();
                SqlCommand Transaction_Command = new SqlCommand(query, SQL_Connection);
                Data_Reader = Transaction_Command.ExecuteReader();
                while (Data_Reader.Read())
                {
                    result.Add(new BelveVex.ElementAccess((BelveVex.TypeAccess)int.Parse(Data_Reader[""].ToString()), roleGuid, Data_Reader[""].ToString()));
                }
                Transaction_Command = null;
                if (Data_Reader != null)
                {
                    Data_Reader.Close();
                }
                SQL_Connection.Close();
                SQL_Connection.Dispose();
                return result;
            }
            catch (Exception)
            {
                SQL_Connection.Dispose();
                return result;
            }
        }

        /// <summary>
        /// Returns accesses of role to nodes
        /// </summary>
        internal static List<BelveVex.NodeAccess> GetNodeAccessesByRole(string roleGuid)
        {
            // Failures return the list collected so far; each row builds a new access object for
            // roleGuid.
            string query = String.Format("", roleGuid);
            List<BelveVex.NodeAccess> result = new List<BelveVex.NodeAccess>();
            BelveVex.NodeAccess access = null;
            SqlDataReader Data_Reader = null;
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            try
            {
                SQL_Connection.Open();
                SqlCommand Transaction_Command = new SqlCommand(query, SQL_Connection);
                Data_Reader = Transaction_Command.ExecuteReader();
                while (Data_Reader.Read())
                {
                    access = new BelveVex.NodeAccess((BelveVex.TypeAccess)int.Parse(Data_Reader[""].ToString()), roleGuid, Data_Reader[""].ToString(), Data_Reader[""].ToString());
                    result.Add(access);
                }
                Transaction_Command = null;
                if (Data_Reader != null)
                {
                    Data_Reader.Close();
                }
                SQL_Connection.Close();
                SQL_Connection.Dispose();
                return result;
            }
            catch (Exception)
            {
                return result;
            }
        }

        /// <summary>
        /// Returns access of role to node with given name
        /// </summary>
        internal static BelveVex.NodeAccess GetNodeAccess(string roleGuid, string nodeName)
        {
            // Returns null when no row is read or a failure occurs; with several rows the last one
            // decides.
            string query = String.Format("", roleGuid, nodeName);
            BelveVex.NodeAccess result = null;
            SqlDataReader Data_Reader = null;
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            try
            {
                SQL_Connection.Open();
                SqlCommand Transaction_Command = new SqlCommand(query, SQL_Connection);
                Data_Reader = Transaction_Command.ExecuteReader();
                while (Data_Reader.Read())
                {
                    result = new BelveVex.NodeAccess((BelveVex.TypeAccess)int.Parse(Data_Reader[""].ToString()), roleGuid, Data_Reader[""].ToString(), nodeName);
                }
                Transaction_Command = null;
                if (Data_Reader != null)
                {
                    Data_Reader.Close();
                }
                SQL_Connection.Close();
                SQL_Connection.Dispose();
                return result;
            }
            catch (Exception)
            {
                return result;
            }
        }

        /// <summary>
        /// Returns access of role to element with given name
        /// </summary>
        internal static BelveVex.ElementAccess GetElementAccess(string roleGuid, string elementName)
        {
            // Returns null when no row is read or a failure occurs; with several rows the last one
            // decides.
            string query = String.Format("", roleGuid, elementName);
            BelveVex.ElementAccess result = null;
            SqlDataReader Data_Reader = null;
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            try
            {
                SQL_Connection.Open();
                SqlCommand Transaction_Command = new SqlCommand(query, SQL_Connection);
                Data_Reader = Transaction_Command.ExecuteReader();
                while (Data_Reader.Read())
                {
                    result = new BelveVex.ElementAccess((BelveVex.TypeAccess)int.Parse(Data_Reader[""].ToString()), roleGuid, Data_Reader[""].ToString(), elementName);
                }
                Transaction_Command = null;
                if (Data_Reader != null)
                {
                    Data_Reader.Close();
                }
                SQL_Connection.Close();
                SQL_Connection.Dispose();
                return result;
            }
            catch (Exception)
            {
                return result;
            }
        }

        /// <summary>
        /// Returns elements found by name
        /// </summary>
        internal static List<BelveVex.Element> GetElementsByName(string name)
        {
            // Failures return the list collected so far.
            string query = String.Format("", name);
            List<BelveVex.Element> result = new List<BelveVex.Element>();
            SqlDataReader Data_Reader = null;
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            try
            {
                SQL_Connection.Open();
                SqlCommand Transaction_Command = new SqlCommand(query, SQL_Connection);
                Data_Reader = Transaction_Command.ExecuteReader();
                while (Data_Reader.Read())
                {
                    result.Add(new BelveVex.Element(Data_Reader[""].ToString(), Data_Reader[""].ToString(), Data_Reader[""].ToString()));
                }
                Transaction_Command = null;
                if (Data_Reader != null)
                {
                    Data_Reader.Close();
                }
                SQL_Connection.Close();
                SQL_Connection.Dispose();
                return result;
            }
            catch (Exception)
            {
                return result;
            }
        }

        /// <summary>
        /// Returns all nodes
        /// </summary>
        internal static List<BelveVex.Node> GetNodes()
        {
            // Failures return the list collected so far.
            string query = String.Format("", new object[0]);
            List<BelveVex.Node> result = new List<BelveVex.Node>();
            SqlDataReader Data_Reader = null;
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            try
            {
                SQL_Connection.Open();
                SqlCommand Transaction_Command = new SqlCommand(query, SQL_Connection);
                Data_Reader = Transaction_Command.ExecuteReader();
                while (Data_Reader.Read())
                {
                    result.Add(new BelveVex.Node(Data_Reader[""].ToString(), Data_Reader[""].ToString()));
                }
                Transaction_Command = null;
                if (Data_Reader != null)
                {
                    Data_Reader.Close();
                }
                SQL_Connection.Close();
                SQL_Connection.Dispose();
                return result;
            }
            catch (Exception)
            {
                return result;
            }
        }

        /// <summary>
        /// Returns node by it's name
        /// </summary>
        internal static BelveVex.Node GetNodeByName(string name)
        {
            // Returns null when no row is read or a failure occurs; with several rows the last one
            // decides.
            string query = String.Format("", name);
            BelveVex.Node result = null;
            SqlDataReader Data_Reader = null;
            SqlConnection SQL_Connection = new SqlConnection(GetConnectionString());
            try
            {
                SQL_Connection.Open();
                SqlCommand Transaction_Command = new SqlCommand(query, SQL_Connection);
                Data_Reader = Transaction_Command.ExecuteReader();
                while (Data_Reader.Read())
                {
                    result = new BelveVex.Node(Data_Reader[""].ToString(), Data_Reader[""].ToString());
                }
                Transaction_Command = null;
                if (Data_Reader != null)
                {
                    Data_Reader.Close();
                }
                SQL_Connection.Close();
                SQL_Connection.Dispose();
                return result;
            }
            catch (Exception)
            {
                return result;
            }
        }

        /// <summary>
        /// Makes connection string for database
        /// </summary>
        public static void ConnectToDb()
        {
            // Rebuilds the cached connection string from the current DBSettings every time it
            // runs; GetConnectionString and GetServerName call it lazily, and CheckServerStatus
            // calls it to refresh after a failed connect.
            DBSettings dbSettings = new DBSettings();
            serverString = dbSettings.Server;

            // Only a null server stops here, with the not-configured error; the server name is
            // stored before this test.
            if (serverString == null)
            {
                throw new Exception(Properties.Resources.STR_ERR_DBNOTCONFIGURED);
            }

            // Integrated security needs only server and database; otherwise user name and the
            // password, turned from SecureString into a plain string, fill a four-argument
            // template.
            if (dbSettings.IsIntegrated)
            {
                sqlConnectionString = String.Format(ProjectConstants.CONNECTIONSTRING_INTEGRATED, dbSettings.Server, dbSettings.DatabaseName);
            }
            else
            {
                object[] args = new object[4] {dbSettings.Server, 
                        dbSettings.DatabaseName, dbSettings.UserName, BelveVex.Converter.SecurityStringToString(dbSettings.Password)};

                // The result is cached in sqlConnectionString, which every connection this class
                // opens reads through GetConnectionString.
                sqlConnectionString = String.Format(ProjectConstants.CONNECTIONSTRING_REGULAR, args);
            }
        }

        /// <summary>
        /// Returns name of database server
        /// </summary>
        internal static string GetServerName()
        {
            // Settings are read on first use only; later calls return the cached name until
            // ConnectToDb runs again.
            if (String.IsNullOrEmpty(serverString))
            {
                ConnectToDb();
            }
            return serverString;
        }

        /// <summary>
        /// Get connection string for database connection
        /// </summary>
        internal static string GetConnectionString()
        {
            // Every connection in this class gets its string here, so the first database call of
            // the process runs ConnectToDb and raises its not-configured exception when no server
            // is set.
            if (String.IsNullOrEmpty(sqlConnectionString))
            {
                ConnectToDb();
            }
            return sqlConnectionString;
        }

        internal static String SetStringWithQuotesQ(string s)
        {
            // Escapes without adding surrounding quotes, for templates or callers that place the
            // quotes themselves; null becomes an empty string, so it's becomes it''s.
            return EscapeQuotes(s ?? String.Empty);
        }
        
        internal static void CheckServerStatus()
        {
            // Checks that the database can be reached: one open and close with the cached
            // settings, and on failure a rebuild from fresh settings and one more try.
            SqlConnection connection = new SqlConnection(GetConnectionString());

            try
            {
                // Check if connection is alive
                connection.Open();
                connection.Close();
                connection.Dispose();
            }
            catch
            {
                // If disconnected, reconnect and connect if possible; otherwise throw exception
                connection.Close();
                connection.Dispose();

                // ConnectToDb rereads the settings, so a changed server or login is picked up
                // before the second attempt; with no server configured it throws its own exception
                // from inside this catch block.
                ConnectToDb();
                try
                {
                    connection = new SqlConnection(GetConnectionString());
                    connection.Open();
                    connection.Close();
                    connection.Dispose();
                }
                catch (Exception ex)
                {
                    connection.Close();
                    connection.Dispose();

                    // Only the second failure reaches the caller; the first is discarded.
                    throw ex;
                }
            }

        }

        private static bool IsValueTrue(string s)
        {
            // Accepts numeric and textual flags: 1, or true in any letter case, gives true; 0,
            // false, the empty string a NULL column yields and anything else give false.
            return (s == "1" || s.Equals(Boolean.TrueString, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Sets boolean string for database
        /// </summary>
        /// <param name="b">input boolean value</param>
        /// <returns>1 or 0 for database</returns>
        private static string SetBooleanString(bool b)
        {
            // The value comes back already wrapped in quotes, as '0' or '1', so templates use it
            // as a complete literal.
            if (!b) return "'0'";
            else return "'1'";
        }

        internal static string SetStringWithQuotes(string s)
        {
            // Produces a complete SQL string literal: single quotes doubled, then the whole
            // wrapped. it's becomes 'it''s', and null becomes ''.
            return "'" + EscapeQuotes(s ?? String.Empty) + "'";
        }

        /// <summary>
        /// Doubles single quotes so the value stays inside a SQL string literal
        /// </summary>
        private static string EscapeQuotes(string s)
        {
            // Unlike the two wrappers, null stays null here; String.Format then renders it as an
            // empty argument.
            return (s == null) ? null : s.Replace("'", "''");
        }

        /// <summary>
        /// Creates the database structure in an empty database; refuses a database older than the service
        /// </summary>
        internal static void ConvertDB()
        {
            // Decides from the stored version rows whether the database needs its structure
            // created or is older than this code expects.
            List<string> versions;
            try
            {
                // GetPAMVersion rethrows its SqlException unchanged, so the number filter below
                // can see it; any other error goes on to the caller.
                versions = GetPAMVersion();
            }
            catch (SqlException ex) when (ex.Number == 208)     // Invalid object name: the database is empty
            {
                // The whole schema script is read from the assembly's embedded resource named by
                // SchemaScript and run batch by batch through RunScript; the version check is then
                // skipped.
                RunScript(new System.IO.StreamReader(typeof(DataBaseManager).Assembly.GetManifestResourceStream(SchemaScript)).ReadToEnd());
                return;
            }
            // Versions are compared part by part as integers from the left, up to the shorter
            // length. Stored 2.3.1 against current 2.4.0 first differs at 3 versus 4, so
            // DbOldVersionException is thrown; stored 2.5 against 2.4 returns without error;
            // stored 2.4 against 2.4.1 matches on both shared parts and also returns.
            string[] current = EllaVanPrivilegedAccountManager.DbVersion.Split('.');
            // The last row from GetPAMVersion is taken as the stored version, so at least one
            // version row is needed once the tables exist.
            string[] stored = versions[versions.Count - 1].Split('.');
            for (int i = 0; i < current.Length && i < stored.Length; i++)
            {
                if (int.Parse(stored[i]) != int.Parse(current[i]))
                {
                    if (int.Parse(stored[i]) < int.Parse(current[i]))
                        throw new DbOldVersionException(Properties.Resources.STR_ERROR_CURVERSION_BIG);
                    // Returns at the first differing part, so later parts are never compared.
                    return;
                }
            }
        }

        /// <summary>
        /// Name of the embedded database structure script
        /// </summary>
        internal const string SchemaScript = "PrivilegedAccountManager.sql";

        /// <summary>
        /// Runs a script of batches separated by GO lines
        /// </summary>
        internal static void RunScript(string script)
        {
            // One connection serves all batches and is disposed by the using block even when a
            // batch throws; batches run in script order and a failure stops the rest.
            using (SqlConnection SQL_Connection = new SqlConnection(GetConnectionString()))
            {
                SQL_Connection.Open();
                // The pattern matches a line holding only GO, in any letter case and with
                // surrounding whitespace, because Multiline makes ^ and $ match at line
                // boundaries; GO inside a longer line does not split. A CREATE TABLE, a GO line
                // and a CREATE INDEX give two batches.
                foreach (string batch in System.Text.RegularExpressions.Regex.Split(script, @"^\s*GO\s*$", System.Text.RegularExpressions.RegexOptions.Multiline | System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                {
                    // Parts that are only whitespace, such as the text after a final GO, are
                    // skipped.
                    if (batch.Trim().Length > 0)
                        new SqlCommand(batch, SQL_Connection).ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Creates the tasks that set a new password of an account on each of its managed systems
        /// </summary>
        /// <param name="accountGuid">account guid</param>
        /// <param name="type">type of the tasks</param>
        /// <param name="request">state of the earlier requests that the new one replaces</param>
        /// <param name="state">state of the new tasks</param>
        /// <param name="time">time from which the tasks are due</param>
        internal static void CreateManagedSystemEvent(string accountGuid, ManagedObjectType type, TaskReason request, TaskReason state, DateTime time)
        {
            // The using block disposes the connection whether or not the command throws, so no
            // explicit close is needed here.
            using (SqlConnection SQL_Connection = new SqlConnection(GetConnectionString()))
            {
                try
                {
                    SQL_Connection.Open();
                    // Arguments: quoted account GUID, type, earlier-request state and new state as
                    // numbers, and the time converted to UTC, formatted with LogWriter's format
                    // and quoted.
                    string query = String.Format(Properties.Resources.SP_CREATESYSTEMTASKS, SetStringWithQuotes(accountGuid), ((int)type).ToString(), ((int)request).ToString(),
                        ((int)state).ToString(), SetStringWithQuotes(time.ToUniversalTime().ToString(LogWriter.GetDateTimeFormat())));
                    new SqlCommand(query, SQL_Connection).ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    // Logged with the task resource and rethrown; the using block still disposes
                    // the connection.
                    LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_TASK, ex.Message, ex.StackTrace));
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Sets the number of password set attempts of a task
        /// </summary>
        internal static void UpdateSetPasswordAttempts(string objGuid, ManagedObjectType type, int attempts)
        {
            using (SqlConnection SQL_Connection = new SqlConnection(GetConnectionString()))
            {
                try
                {
                    SQL_Connection.Open();
                    // Arguments: quoted object GUID, then type and the attempt count as plain
                    // numbers.
                    string query = String.Format(Properties.Resources.SP_UPDATETASKATTEMPTS, SetStringWithQuotes(objGuid), ((int)type).ToString(), attempts.ToString());
                    new SqlCommand(query, SQL_Connection).ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    // Logged with the task update resource and rethrown.
                    LogWriter.AddInformation(String.Format(Properties.Resources.STR_ERROR_DB_TASKUPDATE, ex.Message, ex.StackTrace));
                    throw ex;
                }
            }
        }

        /// <summary>
        /// 1 when automatic password change is enabled, otherwise 0
        /// </summary>
        internal static int Bool2Int(BelveVex.AutomaticallyChangePassword changePassword)
        {
            // Null settings count as disabled and give 0.
            return (changePassword != null && changePassword.Enabled) ? 1 : 0;
        }

        /// <summary>
        /// Calculates the next time of automatic password change
        /// </summary>
        /// <param name="changePassword">automatic password change settings</param>
        /// <returns>time of the next change (UTC)</returns>
        public static DateTime GetNextPasswordChangeTime(BelveVex.AutomaticallyChangePassword changePassword)
        {
            // Starts from local midnight today; the time of day is then added from ChangeTime,
            // which the single-argument TimeSpan constructor reads as ticks.
            DateTime changeTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            changeTime = changeTime + new TimeSpan(changePassword.ChangeTime);

            // EveryDay adds Day whole days: with Day 3 the result is the change time three days
            // from today, local time; Day 0 gives today at the change time.
            if (changePassword.Type == AutomaticallyChangeType.EveryDay)
            {
                changeTime = changeTime.AddDays(changePassword.Day);
            }
            else
            {
                // Any other type treats Day as a day of the month: on the 10th with Day 15 the
                // result is the 15th of this month; on the 15th it is the 15th of next month.
                int day = changePassword.Day;
                if (changeTime.Day < day)
                {
                    changeTime = changeTime.AddDays(day - changeTime.Day);
                }
                else if (changeTime.Day == day)
                {
                    // AddMonths keeps the day of month and moves back to the last day when the
                    // next month is shorter.
                    changeTime = changeTime.AddMonths(1);
                }
                else if (changeTime.Day > day)
                {
                    // Past the target day, the rest of this month plus Day is added: on the 20th
                    // of a 30-day month with Day 15, 30 - 20 + 15 = 25 days land on the 15th of
                    // the next month.
                    changeTime = changeTime.AddDays(DateTime.DaysInMonth(changeTime.Year, changeTime.Month) - changeTime.Day + day);
                }
            }

            // The result has Kind Unspecified, which ToUniversalTime treats as local time, so the
            // local change time is shifted to UTC.
            return changeTime.ToUniversalTime();
        }
    }
}
