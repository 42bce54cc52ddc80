// The vendor's database helpers for the configuration wizard: the schema script (a file beside the program, batches
// separated by GO lines) and the check of an existing database before its settings are saved.
using System;
using System.Data.SqlClient;
using System.IO;
using System.Text.RegularExpressions;

namespace EllaVanLib.ConfigureDBWizard
{
    public static class DB_Utils
    {
        private static string scriptName;

        // Why the last checked database cannot be used; empty when it can.
        public static string UncompatibleDB { get; private set; }

        public static void SetScriptName(string name)
        {
            scriptName = name;
        }

        public static string GetScriptName()
        {
            return scriptName;
        }

        // The program's folder, ending with a separator: callers append the script's name.
        public static string GetPathForSQL(string prodName)
        {
            return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        }

        // Builds the structure of a new database; a database that holds the product's [dbo].[Settings] table already has it
        // (its version is checked and updated by the caller).
        public static void CreateDBStructure(SqlConnection conn)
        {
            try
            {
                new SqlCommand("SELECT TOP 1 [version] FROM [dbo].[Settings]", conn).ExecuteScalar();
                return;
            }
            catch (SqlException ex) when (ex.Number == 208)     // Invalid object name: a new database
            {
            }
            string script = File.ReadAllText(GetPathForSQL(string.Empty) + scriptName);
            foreach (string batch in Regex.Split(script, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            {
                if (batch.Trim().Length == 0) continue;
                using (SqlCommand cmd = new SqlCommand(batch, conn))
                {
                    cmd.ExecuteNonQuery();
                }
            }
        }

        // An existing database without the product's [dbo].[Settings] table belongs to something else: it cannot be used.
        // A server that cannot be reached is left to the caller, which reports the connection error.
        public static bool CheckDBVersionBeforeSaveProductChanges(int productId, string registryPath, string server, string database, string user, string password, bool integrated)
        {
            UncompatibleDB = string.Empty;
            SqlConnection conn = new SqlConnection("Data source=" + server + ";Initial Catalog=master;" + (integrated ? "Integrated Security=SSPI;" : "User ID=" + user + ";pwd=" + password + ";"));
            try
            {
                conn.Open();
            }
            catch (SqlException)
            {
                return true;
            }
            using (conn)
            {
                SqlCommand cmd = new SqlCommand("select * from Master.dbo.sysdatabases where lower(name) = @name", conn);
                cmd.Parameters.AddWithValue("@name", database.ToLowerInvariant());
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    if (!dr.HasRows) return true;
                }
                try
                {
                    new SqlCommand("use [" + database.Replace("]", "]]") + "]", conn).ExecuteNonQuery();
                    new SqlCommand("SELECT TOP 1 [version] FROM [dbo].[Settings] ORDER BY [version] DESC", conn).ExecuteScalar();
                    return true;
                }
                catch (SqlException ex)
                {
                    UncompatibleDB = "The database " + database + " on " + server + " is not a database of " + registryPath + ": " + ex.Message;
                    return false;
                }
            }
        }
    }
}
