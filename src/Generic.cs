using System;
using Android.Content;
using Android.Database;
using Android.Database.Sqlite;
using Android.OS;
using Android.Provider;
using static Android.Provider.ContactsContract;
using Javax.Crypto;
using static Android.Resource;
using Android.App;


namespace PhoneLibrary
{
    internal class Generic
    {
		public static bool bForceDispose = true;

		public static void Dispose (IDisposable disp, int level)
		{
            if (bForceDispose)
            {
            	if (disp != null)
                {
                    disp.Dispose();
                }
                if (level == 1)
                { 
					GC.Collect();
                }

            }
		}
    }
}
