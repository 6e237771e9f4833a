// Stand-in for the Android platform: Android.Database and Android.Database.Sqlite over Microsoft.Data.Sqlite.
// A database is a file under the device's data folder; values are always bound as parameters.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Android.Content;
using Android.Host;
using Microsoft.Data.Sqlite;

namespace Android.Database
{
    public class SQLException : Java.Lang.RuntimeException
    {
        public SQLException(string message) : base(message) { }
    }

    public interface ICursor : IDisposable
    {
        int Count { get; }
        int ColumnCount { get; }
        bool MoveToFirst();
        bool MoveToLast();
        bool MoveToNext();
        bool MoveToPosition(int position);
        int GetColumnIndex(string name);
        string GetColumnName(int index);
        string[] GetColumnNames();
        string GetString(int index);
        int GetInt(int index);
        long GetLong(int index);
        void Close();
    }

    // the rows of a query, read at once
    class Cursor : Java.Lang.Object, ICursor
    {
        readonly string[] columns;
        readonly List<object[]> rows;
        int position = -1;
        internal Cursor(string[] columns, List<object[]> rows) { this.columns = columns; this.rows = rows; }
        public int Count { get { return rows.Count; } }
        public int ColumnCount { get { return columns.Length; } }
        public bool MoveToPosition(int p) { position = Math.Max(-1, Math.Min(p, rows.Count)); return p >= 0 && p < rows.Count; }
        public bool MoveToFirst() { return MoveToPosition(0); }
        public bool MoveToLast() { return MoveToPosition(rows.Count - 1); }
        public bool MoveToNext() { return MoveToPosition(position + 1); }
        public int GetColumnIndex(string name) { return Array.FindIndex(columns, c => c.Equals(name, StringComparison.OrdinalIgnoreCase)); }
        public string GetColumnName(int index) { return columns[index]; }
        public string[] GetColumnNames() { return columns; }
        object Value(int index) { return rows[position][index]; }
        public string GetString(int index) { object v = Value(index); return v == null ? null : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture); }
        public long GetLong(int index) { object v = Value(index); return v == null ? 0 : v is string s ? (long.TryParse(s, out long l) ? l : 0) : Convert.ToInt64(v); }
        public int GetInt(int index) { return (int)GetLong(index); }
        // releases the rows, as Android releases the cursor window
        public void Close() { rows.Clear(); position = -1; }
    }

    public class ContentObserver : Java.Lang.Object
    {
        public ContentObserver(Android.OS.Handler handler) { }
        public virtual void OnChange(bool selfChange) { }
    }

    static class Sql
    {
        static SqliteConnection Open(string file)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            var c = new SqliteConnection("Data Source=" + file);
            c.Open();
            return c;
        }

        // "?" placeholders (outside quotes) become named parameters bound to the values
        static SqliteCommand Command(SqliteConnection c, string sql, object[] args)
        {
            var cmd = c.CreateCommand();
            var text = new StringBuilder();
            bool quoted = false; int n = 0;
            foreach (char ch in sql)
            {
                if (ch == '\'') quoted = !quoted;
                if (ch == '?' && !quoted) text.Append("$p" + n++); else text.Append(ch);
            }
            cmd.CommandText = text.ToString();
            for (int i = 0; i < (args?.Length ?? 0); i++) cmd.Parameters.AddWithValue("$p" + i, args[i] ?? DBNull.Value);
            return cmd;
        }

        internal static Cursor Query(string file, string sql, object[] args)
        {
            try
            {
                using (var c = Open(file))
                using (var cmd = Command(c, sql, args))
                using (var r = cmd.ExecuteReader())
                {
                    var columns = Enumerable.Range(0, r.FieldCount).Select(r.GetName).ToArray();
                    var rows = new List<object[]>();
                    while (r.Read()) rows.Add(Enumerable.Range(0, r.FieldCount).Select(i => r.IsDBNull(i) ? null : r.GetValue(i)).ToArray());
                    return new Cursor(columns, rows);
                }
            }
            catch (SqliteException e) { throw new SQLException(e.Message); }
        }

        // runs a statement; returns the rows changed, or the new row id for an INSERT
        internal static long Exec(string file, string sql, object[] args)
        {
            try
            {
                using (var c = Open(file))
                using (var cmd = Command(c, sql, args))
                {
                    int changed = cmd.ExecuteNonQuery();
                    if (!sql.StartsWith("INSERT", StringComparison.OrdinalIgnoreCase)) return changed;
                    cmd.CommandText = "SELECT last_insert_rowid()"; cmd.Parameters.Clear();
                    return (long)cmd.ExecuteScalar();
                }
            }
            catch (SqliteException e) { throw new SQLException(e.Message); }
        }

        internal static string Where(string selection) { return string.IsNullOrEmpty(selection) ? "" : " WHERE " + selection; }

        internal static long Insert(string file, string table, IDictionary<string, object> values)
        {
            string sql = "INSERT INTO " + table + " (" + string.Join(",", values.Keys) + ") VALUES ("
                + string.Join(",", values.Keys.Select(k => "?")) + ")";
            return Exec(file, sql, values.Values.ToArray());
        }
    }
}

namespace Android.Database.Sqlite
{
    public class SQLiteDatabase : Java.Lang.Object
    {
        readonly string file;
        internal SQLiteDatabase(string file) { this.file = file; }

        public void ExecSQL(string sql) { Sql.Exec(file, sql, null); }

        public ICursor Query(string table, string[] columns, string selection, string[] selectionArgs,
            string groupBy, string having, string orderBy, string limit)
        {
            string sql = "SELECT " + (columns == null ? "*" : string.Join(",", columns)) + " FROM " + table + Sql.Where(selection)
                + (groupBy != null ? " GROUP BY " + groupBy : "") + (having != null ? " HAVING " + having : "")
                + (orderBy != null ? " ORDER BY " + orderBy : "") + (limit != null ? " LIMIT " + limit : "");
            return Sql.Query(file, sql, selectionArgs);
        }

        public long Insert(string table, string nullColumnHack, ContentValues values) { return Sql.Insert(file, table, values.map); }

        public int Update(string table, ContentValues values, string whereClause, string[] whereArgs)
        {
            string sql = "UPDATE " + table + " SET " + string.Join(",", values.map.Keys.Select(k => k + "=?")) + Sql.Where(whereClause);
            return (int)Sql.Exec(file, sql, values.map.Values.Concat(whereArgs ?? new string[0]).ToArray());
        }

        public int Delete(string table, string whereClause, string[] whereArgs)
        {
            return (int)Sql.Exec(file, "DELETE FROM " + table + Sql.Where(whereClause), whereArgs);
        }

        internal int Version
        {
            get { var c = Sql.Query(file, "PRAGMA user_version", null); c.MoveToFirst(); return c.GetInt(0); }
            set { Sql.Exec(file, "PRAGMA user_version = " + value, null); }
        }
    }

    public abstract class SQLiteOpenHelper : Java.Lang.Object
    {
        readonly string name;
        readonly int version;

        protected SQLiteOpenHelper(Context context, string name, object factory, int version)
        {
            this.name = name;
            this.version = version;
        }

        // the file under the current data folder; created (OnCreate) or upgraded on first use
        public SQLiteDatabase WritableDatabase
        {
            get
            {
                var db = new SQLiteDatabase(Path.Combine(Device.DataDir, "databases", name));
                int current = db.Version;
                if (current == 0) OnCreate(db);
                else if (current < version) OnUpgrade(db, current, version);
                if (current != version) db.Version = version;
                return db;
            }
        }
        public SQLiteDatabase ReadableDatabase { get { return WritableDatabase; } }

        public abstract void OnCreate(SQLiteDatabase db);
        public abstract void OnUpgrade(SQLiteDatabase db, int oldVersion, int newVersion);
    }
}
