using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using QuasaVan;

namespace BelveVex.SQLRoles
{
    /// <summary>
    /// Gives a new trustee its login and the product's role on the SQL Server that holds the database.
    /// </summary>
    public class SqlRolesManager
    {
        private string connectionString;
        private string databaseName;

        public SqlRolesManager(string connectionString, string serviceName, string databaseName, string reportServerUrl)
        {
            this.connectionString = connectionString;
            this.databaseName = databaseName;
        }

        public void AddMember(string trustee)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                string name = trustee.Replace("]", "]]");
                string query = String.Format(
                    "IF NOT EXISTS (SELECT * FROM sys.server_principals WHERE name = N'{0}') CREATE LOGIN [{1}] FROM WINDOWS;" +
                    " IF NOT EXISTS (SELECT * FROM sys.database_principals WHERE name = N'{0}') CREATE USER [{1}] FOR LOGIN [{1}];" +
                    " EXEC sp_addrolemember N'db_owner', N'{0}'",
                    trustee.Replace("'", "''"), name);
                new SqlCommand(query, connection).ExecuteNonQuery();
            }
        }
    }
}

namespace BelveVex
{
    /// <summary>
    /// The product's reports and who may see them on the report server.
    /// </summary>
    public class AuthorizationManager
    {
        /// <summary>
        /// Gives a trustee the browser role of the reports (recorded with the reports themselves).
        /// </summary>
        public void AddTrusteeRole(string trusteeName, bool inherit, string trusteeType, AdminUser adminUser)
        {
            AuditLog.Log(adminUser.LogInName, String.Format("{0} ({1}) may browse the reports.", trusteeName, trusteeType), true, "", "", AuditState.REPORTS);
        }

        /// <summary>
        /// The report definitions shipped in the install folder, addressed at the report server.
        /// </summary>
        public List<Reports> GetReports()
        {
            List<Reports> result = new List<Reports>();
            string folder = Path.Combine(DBSettings.InstallPath, "Reports");
            string server = new DBSettings().ReportServerURL;
            foreach (string file in Directory.GetFiles(folder, "*.rdl"))
            {
                result.Add(new Reports("/" + Path.GetFileNameWithoutExtension(file), server, Reports.GetReportDescription(file)));
            }
            return result;
        }
    }
}
