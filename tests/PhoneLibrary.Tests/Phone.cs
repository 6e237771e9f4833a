using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Host;
using Microsoft.Data.Sqlite;
using PhoneLibrary;
using PhoneLibraryExample;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PhoneLibrary.Tests
{
    // Each test starts the example's device afresh and feeds it shell and app commands, as a user would.
    public abstract class Phone
    {
        static readonly string dir = Path.Combine(Path.GetTempPath(), "phonelibrary-tests-" + Environment.ProcessId);

        protected Phone()
        {
            Device.Echo = false;
            if (Device.App != null) PhoneCallObserver.UnRegisterPhoneCallObserver(Device.App);
            Program.Start(dir);
        }

        // what the device printed while the lines ran
        protected static string Run(params string[] lines)
        {
            int mark = Device.Output.Count;
            foreach (var line in lines) Program.Run(line);
            string output = string.Join("\n", Device.Output.Skip(mark));
            Assert.DoesNotContain("E/AndroidRuntime", output);
            Assert.DoesNotContain("error: ", output);
            return output;
        }

        // the event log's rows: "message type success"
        protected static List<string> EventLog()
        {
            var rows = new List<string>();
            string file = Path.Combine(Device.DataDir, "databases", "eventlog");
            if (!File.Exists(file)) return rows;
            using (var c = new SqliteConnection("Data Source=" + file))
            {
                c.Open();
                var cmd = c.CreateCommand();
                cmd.CommandText = "SELECT MESSAGE, TYPE, SUCCESS FROM LOGMESSAGE ORDER BY ID";
                using (var r = cmd.ExecuteReader())
                    while (r.Read()) rows.Add(r.GetString(0) + " " + r.GetInt32(1) + " " + r.GetInt32(2));
            }
            return rows;
        }

        protected const string Ok = "17301620", NotOk = "17301621";

        protected static void AddAdmin()
        {
            Run("content insert content://com.android.contacts/contacts display_name=Admin",
                "content insert content://com.android.contacts/data/phones contact_id=1 data1=+4915100010 data2=2",
                "admin content://com.android.contacts/contacts/1");
        }
    }
}
