/*
 * Takes exactly two MSI package paths, waits fifteen seconds, then runs msiexec twice in sequence:
 * a quiet install of one feature from the first package, then a quiet forced repair of the second.
 * Both calls go through MsiExec, which blocks until each msiexec process exits. The static
 * EnableLogging flag, off by default, controls both the text log and the verbose msiexec logs in
 * the temp directory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32;

namespace Fix3DEXPERIENCEMarketPlace2026xGA
{
    class Program
    {
        //Show msi log in temp directory?
        static bool EnableLogging = false;

        [DllImport("kernel32.dll")]
        static extern bool FreeConsole();

        static void Main(string[] args)
        {
            if (args.Length == 2)
            {
                FreeConsole();
                Log("Sleeping");
                // Fixed fifteen-second delay before either msiexec call.
                Thread.Sleep(new TimeSpan(0, 0, 15));
                // Quotes around the path keep a path with spaces as one argument.
                MsiExec( "/i \"" + args[0] + "\"" + " ADDLOCAL=_3DEXPERIENCE_Marketplace" + " REBOOT=ReallySuppress" + " /q", Path.Combine(Path.GetTempPath(), "fixbroken2026xGA_ADDLOCAL.log").ToString());
                // The /fa switch forces every file of the package to be reinstalled.
                MsiExec("/fa \"" + args[1] + "\"" + " REBOOT=ReallySuppress" + " /q", Path.Combine(Path.GetTempPath(), "fixbroken2026xGA_Repair.log").ToString());
            }
            else
            {
                Log(string.Format("Incorrect number of parameters {0}", args.Length));
            }
        }

        static void Log(string msg)
        {
            // While EnableLogging is false, messages are silently dropped.
            if (EnableLogging)
            {
                string file = Path.Combine(Path.GetTempPath(), "fixbroken2026xGA.log").ToString();
            
                File.AppendAllText(file, msg + Environment.NewLine);            
            }
        }

        static void MsiExec(string args, string logfile)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo()
            {
                FileName = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.System), "msiexec.exe").ToString(),
                Arguments = args,
                UseShellExecute = false,
                CreateNoWindow = true
            };

            if (EnableLogging)
            {
                // Adds a verbose msiexec log, written to the given file.
                startInfo.Arguments += " /l*v " + "\"" + logfile + "\"";
            }

            Log(startInfo.Arguments);

            using (Process process = Process.Start(startInfo))
            {
                // Blocking here keeps the two msiexec runs from overlapping. The exit code is only
                // logged, so the repair still runs after a failed install.
                process.WaitForExit();
                Log(string.Format("ExitCode: {0}", process.ExitCode));
            }
        }
    }
}
