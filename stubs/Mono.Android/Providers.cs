// Stand-in for the Android device's system content providers (SMS with threads, call log, contacts with phone
// rows) in one SQLite database under the data folder, with their content observers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Database;

namespace Android.Host
{
    public static class Providers
    {
        internal class Observation
        {
            public readonly string Uri; public readonly bool Descendants; public readonly ContentObserver Observer;
            public Observation(string uri, bool descendants, ContentObserver observer) { Uri = uri; Descendants = descendants; Observer = observer; }
        }
        internal static readonly List<Observation> Observers = new List<Observation>();

        static string File { get { return Path.Combine(Device.DataDir, "providers.db"); } }

        internal static void Create()
        {
            foreach (var sql in new[] {
                "CREATE TABLE sms (_id INTEGER PRIMARY KEY, thread_id INTEGER, address TEXT, person INTEGER, date INTEGER, body TEXT, read INTEGER DEFAULT 0, type INTEGER)",
                "CREATE TABLE threads (_id INTEGER PRIMARY KEY, address TEXT UNIQUE)",
                "CREATE TABLE calls (_id INTEGER PRIMARY KEY, number TEXT, duration INTEGER DEFAULT 0, date INTEGER, type INTEGER)",
                "CREATE TABLE contacts (_id INTEGER PRIMARY KEY, display_name TEXT)",
                "CREATE TABLE phones (_id INTEGER PRIMARY KEY, contact_id INTEGER, data1 TEXT, data2 INTEGER)" })
                Sql.Exec(File, sql, null);
        }

        // content://<authority>/<path>[/<id>] -> table and the row's id, if any
        static (string Table, string Base, string Id) Table(Android.Net.Uri uri)
        {
            string path = uri.ToString().Replace("content://", "");
            string id = null;
            if (long.TryParse(uri.LastPathSegment, out _)) { id = uri.LastPathSegment; path = path.Substring(0, path.LastIndexOf('/')); }
            switch (path)
            {
                case "sms": return ("sms", path, id);
                case "sms/conversations": return ("(SELECT thread_id, count(*) AS msg_count, max(date) AS date, body AS snippet FROM sms GROUP BY thread_id)", path, id);
                case "call_log/calls": return ("calls", path, id);
                case "com.android.contacts/contacts": return ("contacts", path, id);
                case "com.android.contacts/data/phones": return ("phones", path, id);
            }
            throw new ArgumentException("Unknown URI " + uri);
        }

        internal static ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] args, string sortOrder)
        {
            var t = Table(uri);
            var where = new List<string>();
            if (t.Id != null) where.Add((t.Base == "sms/conversations" ? "thread_id" : "_id") + " = " + long.Parse(t.Id));
            if (!string.IsNullOrEmpty(selection)) where.Add("(" + selection + ")");
            string sql = "SELECT " + (projection == null ? "*" : string.Join(",", projection)) + " FROM " + t.Table
                + Sql.Where(string.Join(" AND ", where)) + (sortOrder != null ? " ORDER BY " + sortOrder : "");
            return Sql.Query(File, sql, args);
        }

        // new SMS rows join the thread of their address unless they name one
        internal static Android.Net.Uri Insert(Android.Net.Uri uri, IDictionary<string, object> values)
        {
            var t = Table(uri);
            var row = new Dictionary<string, object>(values);
            if (t.Table == "sms" && !row.ContainsKey("thread_id"))
            {
                object address = row.ContainsKey("address") ? row["address"] : "";
                Sql.Exec(File, "INSERT OR IGNORE INTO threads (address) VALUES (?)", new[] { address });
                var c = Sql.Query(File, "SELECT _id FROM threads WHERE address = ?", new[] { address });
                c.MoveToFirst();
                row["thread_id"] = c.GetLong(0);
            }
            if ((t.Table == "sms" || t.Table == "calls") && !row.ContainsKey("date")) row["date"] = DateTimeOffset.Now.ToUnixTimeMilliseconds();
            long id = Sql.Insert(File, t.Table, row);
            var inserted = Android.Net.Uri.Parse("content://" + t.Base + "/" + id);
            Device.Print("content inserted: " + inserted);
            foreach (var o in Observers.Where(o => o.Uri == "content://" + t.Base || o.Descendants && inserted.ToString().StartsWith(o.Uri + "/")).ToList())
                Device.Post(() => o.Observer.OnChange(false));
            return inserted;
        }
    }
}
