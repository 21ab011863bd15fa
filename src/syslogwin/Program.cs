/*
 * Starts the WinForms app: it enables visual styles, hooks a process-wide handler that writes
 * unhandled exceptions to the Windows Application event log under the "syslogwin" source, tries to
 * register that source, then runs the main form. It also offers shared helpers for JSON
 * round-trips through DataContractJsonSerializer with UTF-8 text, and for finding the per-user
 * data folder and the executable's folder.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Diagnostics;

namespace syslogwin
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // This must run before any window is created, which is why it comes ahead of
            // Application.Run.
            Application.SetCompatibleTextRenderingDefault(false);

            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentAppDomain_UnhandledException);
            // Registering an event-log source needs administrator rights; without them this
            // throws, and the empty catch lets the app start anyway, with the crash handler above
            // attached.
            try
            {
                if (!EventLog.SourceExists("syslogwin"))
                    EventLog.CreateEventSource("syslogwin", "Application");
            }
            catch { }

            Application.Run(new SyslogWin());
        }

        private static void CurrentAppDomain_UnhandledException(object sender, UnhandledExceptionEventArgs args)
        {
            Exception e = (Exception)args.ExceptionObject;
            try
            {
                // If writing the entry fails, for example because the source was never registered
                // and creating it needs rights, the empty catch swallows the error so the handler
                // itself does not throw.
                EventLog log = new EventLog();
                log.Source = "syslogwin";
                log.WriteEntry(e.Message + "\n" + e.StackTrace, EventLogEntryType.Error);
            }
            catch { }
        }

        public static T DeserializeJSon<T>(string jsonString)
        {
            DataContractJsonSerializer deserializer = new DataContractJsonSerializer(typeof(T));
            // The string is encoded as UTF-8 bytes, the same encoding SerializeJSon uses to
            // decode, so the two methods round-trip.
            MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(jsonString));
            return (T)deserializer.ReadObject(ms);
        }

        public static string SerializeJSon<T>(T t)
        {
            MemoryStream ms = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));
            serializer.WriteObject(ms, t);
            // ToArray copies only the bytes written, so unused buffer space does not reach the
            // decoded text.
            string jsonString = Encoding.UTF8.GetString(ms.ToArray());
            ms.Close();
            return jsonString;
        }

        public static string SerializeFormattedJson<T>(T t)
        {
            // Serializes to compact JSON first, then JsonFormatter re-indents that text.
            var jsonString = SerializeJSon(t);
            var jsonFormatter = new JsonFormatter(jsonString);
            return jsonFormatter.Format();
        }

        public static string GetUserDataPath()
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // Resolves to per-user roaming AppData\lanroria\syslogwin, created on first use.
            path = Path.Combine(path, "lanroria");
            path = Path.Combine(path, "syslogwin");

            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            return path;
        }

        public static string GetApplicationPath()
        {
            // Returns the folder holding the running executable, without the file name.
            return Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
        }
    }
}
