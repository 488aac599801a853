// Stand-in for Microsoft SQL Server: what the stand-in remembers about the schema it created (kept in the database
// itself, tables standin_columns and standin_procedures): the column names as the schema spells them, which
// columns are SQL Server bit columns (stored as smallint, read as bool) and tinyint columns (stored as smallint, read
// as byte), and the T-SQL text of the procedures.
using System;
using System.Collections.Generic;
using Npgsql;

namespace SqlServerStandIn
{
    internal sealed class StandInCatalog
    {
        public readonly Dictionary<string, string> Names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public readonly HashSet<string> BitColumns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>The names of tinyint columns (where no table has a column of the name with another type).</summary>
        public readonly HashSet<string> TinyIntColumns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<string, string> Procedures = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        static readonly Dictionary<string, StandInCatalog> cache = new Dictionary<string, StandInCatalog>();

        public const string CreateTables =
            "CREATE TABLE IF NOT EXISTS standin_columns (table_name text NOT NULL, column_name text NOT NULL, sql_type text NOT NULL, PRIMARY KEY (table_name, column_name));" +
            "CREATE TABLE IF NOT EXISTS standin_procedures (name text PRIMARY KEY, definition text NOT NULL);";

        public static StandInCatalog For(NpgsqlConnection open)
        {
            string key = open.Host + ":" + open.Port + "/" + open.Database;
            lock (cache)
            {
                StandInCatalog c;
                if (cache.TryGetValue(key, out c)) return c;
                c = new StandInCatalog();
                c.Load(open);
                cache[key] = c;
                return c;
            }
        }

        public static void Forget() { lock (cache) cache.Clear(); }

        void Load(NpgsqlConnection cn)
        {
            using (var cmd = new NpgsqlCommand("SELECT to_regclass('standin_columns') IS NOT NULL", cn))
                if (!(bool)cmd.ExecuteScalar()) return;
            var others = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            using (var cmd = new NpgsqlCommand("SELECT column_name, sql_type FROM standin_columns", cn))
            using (var r = cmd.ExecuteReader())
                while (r.Read())
                {
                    string name = r.GetString(0);
                    Names[name.ToLowerInvariant()] = name;
                    if (r.GetString(1).Trim().Equals("bit", StringComparison.OrdinalIgnoreCase)) BitColumns.Add(name);
                    (r.GetString(1).Trim().Equals("tinyint", StringComparison.OrdinalIgnoreCase) ? TinyIntColumns : others).Add(name);
                }
            TinyIntColumns.ExceptWith(others);
            using (var cmd = new NpgsqlCommand("SELECT name, definition FROM standin_procedures", cn))
            using (var r = cmd.ExecuteReader())
                while (r.Read()) Procedures[r.GetString(0)] = r.GetString(1);
        }
    }
}
