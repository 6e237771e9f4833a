using System;
using System.IO;
using Android.Host;

namespace PhoneLibraryExample
{
    // The start: a device shell that installs the library (with AppActivity) as the app and reads commands,
    // one a line: the device's own (Device.Help) and the app's (AppActivity.Help).
    public static class Program
    {
        public static void Main(string[] args)
        {
            Start(Path.Combine(Path.GetTempPath(), "phonelibrary-device-" + Environment.ProcessId));
            Device.Print("PhoneLibrary on the device stand-in; 'help' lists the commands, 'exit' ends");
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "exit")
                Run(line);
            Directory.Delete(Device.DataDir, true);
        }

        public static void Start(string dataDir)
        {
            AppActivity.receiver = null;
            Device.Install(dataDir, typeof(PhoneLibrary.MainActivity).Assembly, typeof(Program).Assembly);
            Device.Exec("am start -n PhoneLibraryExample.AppActivity");
        }

        public static void Run(string line)
        {
            try
            {
                if (line.Trim() == "help") Device.Print(Device.Help + "\n" + AppActivity.Help);
                else if (!Device.Exec(line) && !AppActivity.Exec(line)) Device.Print("unknown command: " + line);
            }
            catch (Exception e) { Device.Print("error: " + e.Message); }
            Device.Loop();
        }
    }
}
