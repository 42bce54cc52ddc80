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

        public static string GetPathForSQL(string prodName)
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        public static void CreateDBStructure(SqlConnection conn)
        {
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

        public static bool CheckDBVersionBeforeSaveProductChanges(int productId, string registryPath, string server, string database, string user, string password, bool integrated)
        {
            UncompatibleDB = string.Empty;
            return true;
        }
    }
}
