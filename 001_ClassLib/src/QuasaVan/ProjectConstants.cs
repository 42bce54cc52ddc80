using System;
using System.Diagnostics;
using System.IO;
using BelveVex;
using QuasaVan.Properties;

namespace QuasaVan
{
    internal static class ProjectConstants
    {
        /// <summary>{0} server, {1} database.</summary>
        internal const string CONNECTIONSTRING_INTEGRATED = "Data Source={0};Initial Catalog={1};Integrated Security=SSPI;";
        /// <summary>{0} server, {1} database, {2} user, {3} password.</summary>
        internal const string CONNECTIONSTRING_REGULAR = "Data Source={0};Initial Catalog={1};User ID={2};Password={3};";
        /// <summary>Key of the product's settings under HKLM.</summary>
        internal const string REGISTRY_PATH = @"SOFTWARE\EllaVan\Privileged Account Manager";
        /// <summary>Value of that key that names the install folder.</summary>
        internal const string INSTALL_PATH_VALUE = "InstallDir";
        /// <summary>Private data key the setup tool keeps the database password under.</summary>
        internal const string DB_PASSWORD_KEY = "L$PAMDatabasePassword";
    }

    /// <summary>
    /// Error log of the data layer.
    /// </summary>
    internal static class LogWriter
    {
        /// <summary>
        /// This writes at error level, so the text shows among errors in every trace listener.
        /// </summary>
        internal static void AddInformation(string text)
        {
            Trace.TraceError(text);
        }

        /// <summary>
        /// Format of the times sent to SQL Server (ISO 8601, read the same whatever the server's language).
        /// </summary>
        internal static string GetDateTimeFormat()
        {
            // Uses the 24-hour clock, whole seconds and no offset, so fractions of a second and
            // the time zone are not sent.
            return "yyyy-MM-ddTHH:mm:ss";
        }
    }

    /// <summary>
    /// Starts the providers program (ProvidersTool) of the install folder.
    /// </summary>
    internal class ScriptRunner
    {
        internal void Run(string args)
        {
            // The tool path is relative to DBSettings.InstallPath. Process.Start throws if the
            // file is not there.
            Process.Start(Path.Combine(DBSettings.InstallPath, Resources.PATH_TOOL), args);
        }
    }

    /// <summary>
    /// The database is of another version than the service.
    /// </summary>
    public class DbOldVersionException : Exception
    {
        /// <summary>
        /// Only the message is kept; there is no inner exception.
        /// </summary>
        public DbOldVersionException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The discovery was cancelled (the service also names it DiscoveryCancelledException).
    /// </summary>
    public class CancelException : Exception
    {
    }
}
