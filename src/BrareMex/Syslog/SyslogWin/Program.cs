/*
 * Starts the Windows Forms application: it hooks unhandled exceptions so their message and stack
 * trace go to the Windows event log under the source "syslogwin", tries to register that source,
 * fills the shared g_Settings and then runs the SyslogWin form. It also offers static helpers for
 * JSON round trips through DataContractJsonSerializer with UTF-8 text, for per-user and
 * machine-wide data folders under the same subfolder, and for opening a file with its associated
 * program.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Windows.Forms;

namespace BrareMex.Syslog.SyslogWin
{
    internal static class Program
    {
        /// <summary>
        /// Null until Main assigns it, which happens just before the form starts running.
        /// </summary>
        internal static Settings g_Settings;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            // Must run before any window is created, or Windows Forms throws an
            // InvalidOperationException.
            Application.SetCompatibleTextRenderingDefault(false);

            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentAppDomain_UnhandledException);
            try
            {
                // Registering the source needs administrator rights. Any failure here is ignored;
                // the handler above is registered either way.
                if (!EventLog.SourceExists("syslogwin"))
                    EventLog.CreateEventSource("syslogwin", "Application");
            }
            catch
            {
            }

            g_Settings = new Settings();
            Application.Run(new SyslogWin());
        }

        static void CurrentAppDomain_UnhandledException(object sender, UnhandledExceptionEventArgs args)
        {
            Exception e = (Exception) args.ExceptionObject;
            try
            {
                EventLog log = new EventLog();
                log.Source = "syslogwin";
                // If the source could not be registered, this write can fail, and the catch then
                // drops the error.
                log.WriteEntry(e.Message + Environment.NewLine + e.StackTrace, EventLogEntryType.Error);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Turns jsonString into UTF-8 bytes and reads a T from them, so the text must match T's
        /// data contract.
        /// </summary>
        public static T DeserializeJSon<T>(string jsonString)
        {
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));
            MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(jsonString));
            return (T)serializer.ReadObject(stream);
        }

        /// <summary>
        /// Writes t as JSON into memory and decodes those bytes as UTF-8, giving text that
        /// DeserializeJSon&lt;T&gt; can read back.
        /// </summary>
        public static string SerializeJSon<T>(T t)
        {
            MemoryStream memoryStream = new MemoryStream();
            new DataContractJsonSerializer(typeof(T)).WriteObject(memoryStream, t);
            string str = Encoding.UTF8.GetString(memoryStream.ToArray());
            memoryStream.Close();
            return str;
        }

        /// <summary>
        /// The folder is created only when bCreateIfNotExists is true, so by default the returned
        /// path may not exist yet.
        /// </summary>
        public static string GetUserDataPath(bool bCreateIfNotExists = false)
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            path = Path.Combine(path, "lanroria", "syslogwin");
            if (bCreateIfNotExists && !Directory.Exists(path))
                Directory.CreateDirectory(path);
            return path;
        }

        public static string GetApplicationPath() { return Path.GetDirectoryName(Application.ExecutablePath); }

        /// <summary>
        /// Same layout as GetUserDataPath, but under the common application data folder that all
        /// users share.
        /// </summary>
        public static string GetApplicationDataPath(bool bCreateIfNotExists = false)
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            path = Path.Combine(path, "lanroria", "syslogwin");
            if (bCreateIfNotExists && !Directory.Exists(path))
                Directory.CreateDirectory(path);
            return path;
        }

        public static void StartFile(string filePath)
        {
            Process process = new Process();
            try
            {
                // Shell execution lets a document path open in its associated program rather than
                // needing an executable.
                process.StartInfo.UseShellExecute = true;
                process.StartInfo.FileName = filePath;
                process.StartInfo.CreateNoWindow = false;
                process.Start();
                // Blocks the calling thread until the started program exits.
                process.WaitForExit();
            }
            catch (Exception ex)
            {
                // Errors are only traced and not rethrown, so the caller cannot tell whether the
                // start failed.
                Trace.WriteLine("Error: " + ex.Message);
            }
            finally
            {
                process.Dispose();
            }
        }
    }
}
