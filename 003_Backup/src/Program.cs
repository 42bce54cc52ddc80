/*
 * Command-line entry point that loads the providers and then dispatches on the arguments. With no
 * arguments it processes pending system tasks; otherwise it changes a provider account's password,
 * prints usage, or collects administrators and grants them a role. The password and task commands
 * read the shared static ProviderManager, so LoadProviders runs before dispatching.
 * SystemTaskSynchronizer fetches tasks from the BelveVex tool, hands each one to the provider
 * named by its account type, and reports per-account errors back. The process exit code is 0 or 1,
 * taken from ExitCode.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security;

using EllaVanLib;
using EllaVanLib.SharedMemory;

using ProvidersLib;
using BelveVex;

internal static class Program
{
    internal enum ExitCode
    {
        Success = 0,
        Failure = 1
    }

    #region private methods

    [STAThread]
    private static int Main(string[] args)
    {
        ExitCode result = ExitCode.Failure;
        
        // initialize tracing in this module
        TraceHelper.InitTracing();

        try
        {
            ProviderManager.LoadProviders();

            if (args.Length == 0)
            {
                SystemTaskSynchronizer systemTaskSynchronizer = new SystemTaskSynchronizer();
                systemTaskSynchronizer.SyncSystemTasks();

                result = ExitCode.Success;
            }
            else
            {
                if (args[0] == ResourceStrings.GetChangePasswordSwitch())
                {
                    result = ChangePassword(args);
                }
                else if (args [0] == ResourceStrings.GetHelpSwitch())
                {
                    Console.Out.WriteLine("ProvidersTool.exe -cp -p <NewPassword> -g <ProviderGUID>");
                    result = ExitCode.Success;
                }
                else if (args[0] == ResourceStrings.GetAddAdminsSwitch())
                {
                    result = GrantPredefinedAccountPermissionsOnStorage(args);
                }
                else
                {
                    Trace.TraceError(ResourceStrings.GetUnknownCommandMessage());
                    Console.Out.WriteLine(ResourceStrings.GetUnknownCommandMessage());
                    result = ExitCode.Failure;
                }
            }
        }
        catch (Exception Ex)
        {
            // An unhandled error is traced, written to shared memory under a fixed key and printed
            // to the console, and the process then exits with 1.
            String exceptionMessage = String.Format(ResourceStrings.GetExceptionFormat(), Ex.Message, Ex.StackTrace);
            Trace.TraceError(exceptionMessage);

            result = ExitCode.Failure;

            SharedMemoryClass oSharedMemory = new SharedMemoryClass(EllaVanLib.Constants.ncSMKeyPAM);
            oSharedMemory.WriteToSM(Ex.Message);

            Console.Out.WriteLine(Ex.Message);
        }
        finally
        {
            // Two blank trace lines separate this run's output from the next run's.
            Trace.WriteLine(System.String.Empty);
            Trace.WriteLine(System.String.Empty);
        }

        return (int)result;
    }

    /// <summary>
    /// When present, args[1] becomes the initial account; an empty string means only discovered
    /// administrators are processed. Returns Success whenever the calls return, because
    /// DatabaseConfiger traces its own failures, while anything thrown reaches Main's handler.
    /// </summary>
    private static ExitCode GrantPredefinedAccountPermissionsOnStorage(string[] args)
    {
        if (args.Length > 1)
        {
            string databaseName = args[1];
            ProvidersTool.DatabaseConfiger databaseConfiger = new ProvidersTool.DatabaseConfiger(databaseName);
            databaseConfiger.AddSystemAdministrators();
        }
        else
        {
            ProvidersTool.DatabaseConfiger databaseConfiger = new ProvidersTool.DatabaseConfiger("");
            databaseConfiger.AddSystemAdministrators();
        }

        return ExitCode.Success;
    }

    /// <summary>
    /// Expects args[1] as the account, args[2] as the provider Guid and the rest as the password.
    /// With fewer than three arguments, reading args[2] throws inside the try and the result is
    /// Failure.
    /// </summary>
    private static ExitCode ChangePassword(String[] args)
    {
        ExitCode result = ExitCode.Success;

        string providerGuid = args.Length > 2 ? args[2] : System.String.Empty;

        Trace.TraceInformation(System.String.Format(ResourceStrings.GetChangingPasswordMessage(), providerGuid));

        try
        {
            PasswordChanger passwordChanger = new PasswordChanger(args[1], args[2]);

            String securtityString = System.String.Empty;

            // Rejoins the password words with single spaces and then drops the trailing one. For
            // example, the arguments "a" and "b" give "a b ", then "a b". With no password words
            // the password is an empty string.
            for (int i = 3; i < args.Length; i++) securtityString = securtityString + args[i] + " ";
            if (securtityString.Length > 0) securtityString = securtityString.Remove(securtityString.Length - 1);

            passwordChanger.ApplyPassword(Converter.StringToSecurityString(securtityString));

            Trace.TraceInformation(System.String.Format(ResourceStrings.GetPasswordChangedMessage(), providerGuid));
            Console.Out.WriteLine(System.String.Format(ResourceStrings.GetPasswordChangedMessage(), providerGuid));

            result = ExitCode.Success;
        }

        catch (Exception ex)
        {
            String exceptionMessage = String.Format(ResourceStrings.GetExceptionFormat(), ex.Message, ex.StackTrace);
            Trace.TraceError(exceptionMessage);
            result = ExitCode.Failure;
        }

        return result;
    }

    #endregion  // private methods
    #region internal members

    /// <summary>
    /// Shared by PasswordChanger and SystemTaskSynchronizer, and filled by LoadProviders at the
    /// start of Main.
    /// </summary>
    internal static ProvidersLib.ManageProviders ProviderManager = new ProvidersLib.ManageProviders();

    #endregion  // internal members
}

internal sealed class SystemTaskSynchronizer
{
    #region internal methods

    internal void SyncSystemTasks()
    {
        QuasaVan.BelveVexTool belveVexTool = new QuasaVan.BelveVexTool(Environment.UserDomainName + @"\" + Environment.UserName);

        try
        {
            QuasaVan.License NWLicense = new QuasaVan.License();

            // Under a freeware license, more than 50 accounts stops the sync. The error is traced
            // and the method returns normally, so Main still reports Success.
            if (NWLicense.isFreeware)
            {
                if (belveVexTool.GetAccountCount() > 50)
                {
                    Trace.TraceError("The number of accounts exceeds the limit of the freeware license.");
                    return;
                }
            }

            List<BelveVex.SystemTask> tasks = belveVexTool.GetTasks();

            Trace.TraceInformation("Number of tasks to do: {0}", tasks.Count);
            foreach (BelveVex.SystemTask task in tasks)
            {
                Trace.TraceInformation("Processing task: {0}", task.Name);
                try
                {
                    // Matches the task's AccountType against the provider Guids, and the first
                    // match is used.
                    ProvidersLib.IProvider provider = Program.ProviderManager.Providers.Find(
                        delegate(ProvidersLib.IProvider qProvider)
                        {
                            return qProvider.Guid == task.AccountType;
                        });

                    if (provider != null)
                    {
                        // ManageSystems returns the per-account errors, which are passed back to
                        // the tool together with the task name.
                        List<String> accountsErrors = provider.ManageSystems(task.Systems.ToArray(), task.Name, task.Password);
                        belveVexTool.ComplitedSystems(task.Name, accountsErrors);
                    }
                    else
                    {
                        Trace.TraceError("Failed to find Administrative account for {0}", task.AccountType);
                    }
                }
                catch (Exception ex)
                {
                    // A failing task is traced and the loop continues with the next task.
                    String exceptionMessage = String.Format(ResourceStrings.GetSyncErrorMessage(), task.Name, ex.Message, ex.StackTrace);
                    Trace.TraceError(exceptionMessage);
                }
            }
        }
        catch (Exception ex)
        {
            // Failures outside a single task, such as reading the license or the task list, are
            // traced and rethrown to Main.
            String exceptionMessage = String.Format(ResourceStrings.GetSyncFailureMessage(), ex.Message, ex.StackTrace);
            Trace.TraceError(exceptionMessage);

            throw ex;
        }
    }

    #endregion  // internal methods
}
