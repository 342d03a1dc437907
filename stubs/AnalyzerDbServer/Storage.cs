// Stand-in for the zenon Analyzer database server (SQL Server), used here because SQL Server can't be had:
// the storage. Each catalog of an instance is a SQLite file DIR/<instance>/<catalog>.db (Mono.Data.Sqlite on
// Debian's libsqlite3). A session opens an empty in-memory main database and attaches its catalog under the
// name "dbo", so that dbo.[T] and plain [T] both name the catalog's tables. Result columns carry the SQL Server
// type the schema declares (see schema.sql); a computed column is int, bigint, float or nvarchar by its values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Mono.Data.Sqlite;

namespace AnalyzerDbServer
{
    internal enum SqlType { TinyInt, SmallInt, Int, BigInt, Bit, Float, Real, Decimal, NVarChar, DateTime, VarBinary }

    internal sealed class Column
    {
        public string Name;
        public SqlType Type;
        public byte Precision = 18, Scale;
    }

    /// <summary>What one statement gave: a result set, a row count, a database switch, or an error.</summary>
    internal sealed class Result
    {
        public List<Column> Columns;           // null: no result set
        public List<object[]> Rows;
        public long RowCount = -1;              // -1: no count (DONE without DONE_COUNT)
        public byte CurCmd;                     // TDS CurCmd of the DONE token
        public string NewDatabase, OldDatabase; // USE
        public string Error;
        public int ErrorNumber;
    }

    internal static class Catalogs
    {
        public const string Master = "master";

        /// <summary>The catalog's file, matched without regard to case like SQL Server's names; null if none.</summary>
        public static string Find(string dataDir, string instance, string catalog)
        {
            var dir = Path.Combine(dataDir, instance);
            if (!Directory.Exists(dir) || catalog.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0) return null;
            var exact = Path.Combine(dir, catalog + ".db");
            if (File.Exists(exact)) return exact;
            return Directory.GetFiles(dir, "*.db")
                            .FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), catalog, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Creates (or empties) a catalog from schema.sql holding the given database version.</summary>
        /// <remarks>An existing file is emptied in place, in one transaction, so that sessions that have it
        /// attached see the new catalog at once (a replaced file would stay open under them).</remarks>
        public static string Create(string dataDir, string instance, string catalog, int version)
        {
            var dir = Path.Combine(dataDir, instance);
            Directory.CreateDirectory(dir);
            var path = Find(dataDir, instance, catalog) ?? Path.Combine(dir, catalog + ".db");
            string schema;
            using (var s = Assembly.GetExecutingAssembly().GetManifestResourceStream("schema.sql"))
            using (var r = new StreamReader(s))
                schema = r.ReadToEnd();
            using (var conn = new SqliteConnection("Data Source=" + path))
            {
                conn.Open();
                Exec(conn, "PRAGMA busy_timeout = 10000");
                Exec(conn, "BEGIN IMMEDIATE");
                var tables = new List<string>();
                using (var cmd = new SqliteCommand("SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite_%'", conn))
                using (var reader = cmd.ExecuteReader())
                    while (reader.Read()) tables.Add(reader.GetString(0));
                foreach (var table in tables)
                    Exec(conn, "DROP TABLE [" + table.Replace("]", "]]") + "]");
                Exec(conn, schema);
                Exec(conn, "INSERT INTO [ZRS_DATABASE_VERSION]([VERSION]) VALUES (" + version.ToString(CultureInfo.InvariantCulture) + ")");
                Exec(conn, "COMMIT");
            }
            return path;
        }

        private static void Exec(SqliteConnection conn, string sql)
        {
            using (var cmd = new SqliteCommand(sql, conn)) cmd.ExecuteNonQuery();
        }
    }

    /// <summary>One session's view of an instance: the attached catalog, its transaction, statement execution.</summary>
    internal sealed class Engine : IDisposable
    {
        private readonly string dataDir, instance;
        private readonly SqliteConnection conn;
        private bool inTransaction;

        /// <summary>ANALYZERDB_TRACE=1 in the environment: each statement as run, and its error, on stderr.</summary>
        private static readonly bool Trace = Environment.GetEnvironmentVariable("ANALYZERDB_TRACE") == "1";

        public string Database { get; private set; }
        public bool InTransaction { get { return inTransaction; } }

        public Engine(string dataDir, string instance)
        {
            this.dataDir = dataDir;
            this.instance = instance;
            conn = new SqliteConnection("Data Source=:memory:");
            conn.Open();
            Run("PRAGMA busy_timeout = 10000");
            Database = Catalogs.Master;
        }

        public void Dispose()
        {
            if (inTransaction) { try { Run("ROLLBACK"); } catch (Exception) { } }
            conn.Dispose();
        }

        /// <summary>Switches to another catalog ("master" is the empty one); throws DbError 911 if there is none.</summary>
        public void Use(string catalog)
        {
            if (string.IsNullOrEmpty(catalog)) catalog = Catalogs.Master;
            if (string.Equals(catalog, Database, StringComparison.OrdinalIgnoreCase)) return;
            string path = null;
            if (!string.Equals(catalog, Catalogs.Master, StringComparison.OrdinalIgnoreCase))
            {
                path = Catalogs.Find(dataDir, instance, catalog);
                if (path == null)
                    throw new DbError(911, "Database '" + catalog + "' does not exist. Make sure that the name is entered correctly.");
                catalog = Path.GetFileNameWithoutExtension(path);
            }
            // SQL Server allows USE inside a transaction; here it fails with 3902, and the
            // attached catalog stays as it was because the throw comes before the DETACH.
            if (inTransaction)
                throw new DbError(3902, "USE of another database inside a transaction is not supported here.");
            if (!string.Equals(Database, Catalogs.Master, StringComparison.OrdinalIgnoreCase))
                Run("DETACH DATABASE dbo");
            Database = Catalogs.Master;
            if (path != null)
            {
                using (var cmd = new SqliteCommand("ATTACH DATABASE @path AS dbo", conn))
                {
                    cmd.Parameters.AddWithValue("@path", path);
                    cmd.ExecuteNonQuery();
                }
                Database = catalog;
            }
        }

        // -------------------------------------------------------------- transactions (real SQLite ones)

        public void Begin()
        {
            // A nested BEGIN TRANSACTION, which SQL Server accepts and counts in @@TRANCOUNT,
            // fails with 3902 here.
            if (inTransaction) throw new DbError(3902, "A transaction is already active on this connection.");
            Run("BEGIN IMMEDIATE");
            inTransaction = true;
        }

        public void Commit()
        {
            if (!inTransaction) throw new DbError(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
            inTransaction = false;
            try { Run("COMMIT"); }
            catch (SqliteException)
            {
                try { Run("ROLLBACK"); } catch (SqliteException) { }
                throw;
            }
        }

        public void Rollback()
        {
            if (!inTransaction) throw new DbError(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
            inTransaction = false;
            try { Run("ROLLBACK"); } catch (SqliteException) { } // SQLite may have rolled back already
        }

        /// <summary>
        /// SQL Server refuses SAVE TRANSACTION outside a transaction; here SQLite's SAVEPOINT then
        /// starts a transaction of its own, which inTransaction does not record.
        /// </summary>
        public void Save(string name) { Run("SAVEPOINT " + "[" + name.Replace("]", "]]") + "]"); }

        private void Run(string sql)
        {
            using (var cmd = new SqliteCommand(sql, conn)) cmd.ExecuteNonQuery();
        }

        // -------------------------------------------------------------- statements

        /// <summary>Runs a batch statement by statement; a failing statement gives an error result and the next one runs.</summary>
        public List<Result> Execute(string batch, IDictionary<string, object> parameters)
        {
            var results = new List<Result>();
            List<Statement> statements;
            try { statements = SqlRewriter.Rewrite(batch); }
            catch (DbError e) { results.Add(new Result { Error = e.Message, ErrorNumber = e.Number }); return results; }

            foreach (var st in statements)
            {
                if (Trace) Console.Error.WriteLine("[" + Database + "] " + (st.UseDatabase != null ? "USE " + st.UseDatabase : st.Text ?? st.Error));
                try
                {
                    if (st.Error != null) throw new DbError(st.ErrorNumber, st.Error);
                    if (st.UseDatabase != null)
                    {
                        var old = Database;
                        Use(st.UseDatabase);
                        results.Add(new Result { NewDatabase = Database, OldDatabase = old });
                    }
                    else
                    {
                        results.Add(Run(st, parameters));
                    }
                }
                catch (DbError e) { results.Add(new Result { Error = e.Message, ErrorNumber = e.Number }); }
                catch (SqliteException e) { results.Add(new Result { Error = Message(e), ErrorNumber = Number(e) }); }
                catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
                {
                    // A conversion failure is reported as 245 and the following statements still
                    // run, whereas in SQL Server such an error ends the whole batch.
                    results.Add(new Result { Error = "Conversion failed: " + e.Message, ErrorNumber = 245 });
                }
                catch (Exception e)
                {
                    results.Add(new Result { Error = e.GetType().Name + ": " + e.Message, ErrorNumber = 50000 });
                }
                if (Trace && results[results.Count - 1].Error != null) Console.Error.WriteLine("  -> error: " + results[results.Count - 1].Error);
            }
            return results;
        }

        private Result Run(Statement st, IDictionary<string, object> parameters)
        {
            using (var cmd = new SqliteCommand(st.Text, conn))
            {
                foreach (var name in st.Parameters)
                {
                    object value;
                    if (parameters == null || !TryGet(parameters, name, out value))
                        throw new DbError(137, "Must declare the scalar variable \"" + name + "\".");
                    cmd.Parameters.Add(new SqliteParameter(name, ToSqlite(value)));
                }
                using (var reader = cmd.ExecuteReader())
                {
                    var result = new Result();
                    if (reader.FieldCount > 0)
                    {
                        var raw = new List<object[]>();
                        while (reader.Read())
                        {
                            var row = new object[reader.FieldCount];
                            reader.GetValues(row);
                            raw.Add(row);
                        }
                        result.Columns = Enumerable.Range(0, reader.FieldCount)
                                                   .Select(i => MakeColumn(reader.GetName(i), reader.GetDataTypeName(i), raw, i))
                                                   .ToList();
                        result.Rows = raw.Select(r => r.Select((v, i) => ToColumnType(v, result.Columns[i])).ToArray()).ToList();
                        result.RowCount = result.Rows.Count;
                        result.CurCmd = 0xC1; // SELECT
                    }
                    else if (st.Verb == "INSERT" || st.Verb == "UPDATE" || st.Verb == "DELETE")
                    {
                        result.RowCount = reader.RecordsAffected;
                        result.CurCmd = st.Verb == "INSERT" ? (byte)0xC3 : st.Verb == "DELETE" ? (byte)0xC4 : (byte)0xC5;
                    }
                    return result;
                }
            }
        }

        private static bool TryGet(IDictionary<string, object> parameters, string name, out object value)
        {
            foreach (var p in parameters)
                if (string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)) { value = p.Value; return true; }
            value = null;
            return false;
        }

        /// <summary>A parameter value as SQLite stores it: integers, doubles, text (datetime as SQL Server writes it), blobs.</summary>
        private static object ToSqlite(object v)
        {
            if (v == null || v is DBNull) return DBNull.Value;
            if (v is bool) return (bool)v ? 1L : 0L;
            if (v is byte || v is sbyte || v is short || v is ushort || v is int || v is uint || v is long) return Convert.ToInt64(v);
            if (v is float || v is double) return Convert.ToDouble(v);
            if (v is decimal) return ((decimal)v).ToString(CultureInfo.InvariantCulture);
            // Fractions past the millisecond are cut by the fff format; SQL Server's datetime
            // rounds to steps of about 3 ms instead.
            if (v is DateTime) return ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            if (v is DateTimeOffset) return ((DateTimeOffset)v).ToString("yyyy-MM-dd HH:mm:ss.fffffff zzz", CultureInfo.InvariantCulture);
            if (v is TimeSpan) return ((TimeSpan)v).ToString("c", CultureInfo.InvariantCulture);
            if (v is Guid) return ((Guid)v).ToString().ToUpperInvariant();
            return v;
        }

        private static Column MakeColumn(string name, string declared, List<object[]> rows, int index)
        {
            var col = new Column { Name = name ?? "" };
            var t = (declared ?? "").Trim().ToLowerInvariant();
            if (t.StartsWith("tinyint")) col.Type = SqlType.TinyInt;
            else if (t.StartsWith("smallint")) col.Type = SqlType.SmallInt;
            else if (t.StartsWith("bigint")) col.Type = SqlType.BigInt;
            else if (t.StartsWith("int")) col.Type = SqlType.Int;
            else if (t.StartsWith("bit") || t.StartsWith("bool")) col.Type = SqlType.Bit;
            else if (t.StartsWith("float") || t.StartsWith("double")) col.Type = SqlType.Float;
            else if (t.StartsWith("real")) col.Type = SqlType.Real;
            else if (t.StartsWith("numeric") || t.StartsWith("decimal"))
            {
                col.Type = SqlType.Decimal;
                var args = t.Contains("(") ? t.Substring(t.IndexOf('(') + 1).TrimEnd(')').Split(',') : new string[0];
                if (args.Length > 0) col.Precision = byte.Parse(args[0].Trim(), CultureInfo.InvariantCulture);
                col.Scale = args.Length > 1 ? byte.Parse(args[1].Trim(), CultureInfo.InvariantCulture) : (byte)0;
            }
            else if (t.StartsWith("datetime") || t == "date") col.Type = SqlType.DateTime;
            else if (t.StartsWith("varbinary") || t.StartsWith("binary") || t == "blob") col.Type = SqlType.VarBinary;
            else if (t.Length > 0) col.Type = SqlType.NVarChar;
            else
            {
                // Computed: by what SQLite gave back.
                var values = rows.Select(r => r[index]).Where(v => !(v is DBNull) && v != null).ToList();
                // A computed column with no non-null value, as in an empty result, is typed int
                // here, whereas SQL Server types it from its expression whatever rows come back.
                if (values.Count == 0 || values.All(v => v is long))
                    col.Type = values.All(v => (long)v >= int.MinValue && (long)v <= int.MaxValue) ? SqlType.Int : SqlType.BigInt;
                else if (values.All(v => v is long || v is double)) col.Type = SqlType.Float;
                else if (values.All(v => v is byte[])) col.Type = SqlType.VarBinary;
                else col.Type = SqlType.NVarChar;
            }
            return col;
        }

        /// <summary>A SQLite value as the CLR type SqlClient gives for the column's SQL Server type.</summary>
        private static object ToColumnType(object v, Column col)
        {
            if (v == null || v is DBNull) return DBNull.Value;
            var inv = CultureInfo.InvariantCulture;
            switch (col.Type)
            {
                case SqlType.TinyInt: return Convert.ToByte(v, inv);
                case SqlType.SmallInt: return Convert.ToInt16(v, inv);
                case SqlType.Int: return Convert.ToInt32(v, inv);
                case SqlType.BigInt: return Convert.ToInt64(v, inv);
                case SqlType.Bit: return v is bool ? v : (object)(Convert.ToDecimal(v, inv) != 0);
                case SqlType.Float: return Convert.ToDouble(v, inv);
                case SqlType.Real: return Convert.ToSingle(v, inv);
                case SqlType.Decimal: return Math.Round(Convert.ToDecimal(v, inv), col.Scale, MidpointRounding.AwayFromZero);
                case SqlType.DateTime: return v is DateTime ? v : DateTime.Parse(Convert.ToString(v, inv), inv);
                case SqlType.VarBinary: return v is byte[] ? v : System.Text.Encoding.UTF8.GetBytes(Convert.ToString(v, inv));
                default:
                    if (v is DateTime) return ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss.fff", inv);
                    if (v is double) return ((double)v).ToString("R", inv);
                    if (v is float) return ((float)v).ToString("R", inv);
                    if (v is bool) return (bool)v ? "1" : "0";
                    return Convert.ToString(v, inv);
            }
        }

        public static string Message(SqliteException e)
        {
            // Mono's message is "SQLite error\n<sqlite's message>": keep SQLite's words.
            var lines = e.Message.Split('\n');
            return lines[lines.Length - 1].Trim();
        }

        /// <summary>
        /// Only these SQLite messages map to SQL Server numbers; any other becomes 50000, and the
        /// text stays SQLite's, so 208 carries "no such table ..." rather than SQL Server's
        /// "Invalid object name".
        /// </summary>
        private static int Number(SqliteException e)
        {
            var m = Message(e);
            if (m.StartsWith("no such table")) return 208;
            if (m.StartsWith("no such column")) return 207;
            if (m.Contains("UNIQUE constraint failed")) return 2627;
            if (m.Contains("NOT NULL constraint failed")) return 515;
            if (m.Contains("syntax error")) return 102;
            return 50000;
        }
    }
}
