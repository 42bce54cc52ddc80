using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using Microsoft.Win32;
using QuasaVan;
using QuasaVan.Properties;

namespace BelveVex.SQLRoles
{
    /// <summary>
    /// Gives a new trustee its login on the SQL Server that holds the database and read access to the database
    /// (db_datareader), which the reports read with the trustee's own account.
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
                string query = String.Format(Resources.SQLQUERY_ADDSQLROLEMEMBER, trustee.Replace("'", "''"), trustee.Replace("]", "]]"));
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
        /// Gives a trustee the browser role of the reports: a policy of the root folder, which the reports inherit, in the
        /// report server's catalog database (the setup tool's Configuration values ReportsAreInstalled, ReportsServerName,
        /// ReportsDatabaseName; the product's database login).
        /// </summary>
        public void AddTrusteeRole(string trusteeName, bool inherit, string trusteeType, AdminUser adminUser)
        {
            SqlConnectionStringBuilder catalog = new SqlConnectionStringBuilder(DataBaseManager.GetConnectionString());
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ProjectConstants.REGISTRY_PATH + @"\Configuration"))
            {
                if (key == null || Convert.ToInt32(key.GetValue("ReportsAreInstalled", 0)) == 0)
                    return;
                catalog.InitialCatalog = (string)key.GetValue("ReportsDatabaseName");
                if (!String.IsNullOrEmpty((string)key.GetValue("ReportsServerName")))
                    catalog.DataSource = (string)key.GetValue("ReportsServerName");
            }
            using (SqlConnection connection = new SqlConnection(catalog.ConnectionString))
            {
                connection.Open();
                new SqlCommand(String.Format(Resources.SQLQUERY_ADDREPORTBROWSER, trusteeName.Replace("'", "''"), Guid.NewGuid(), Guid.NewGuid()), connection).ExecuteNonQuery();
            }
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
