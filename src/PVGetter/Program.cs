/*
 * When the command line contains /up in any letter case, this closes the process whose id is given
 * as an argument, waits for it to exit and deletes the application's .old file. It then shows
 * unhandled exceptions in message boxes and runs the main form until it closes.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using ValriTia;

namespace PVGetter
{
    public static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        public static void Main() // args なし Main メソッドのため、環境変数の args を設定しています
        {
            if (Environment.CommandLine.IndexOf("/up", StringComparison.CurrentCultureIgnoreCase) != -1)
            {
                try
                {
                    string[] args = Environment.GetCommandLineArgs();
                    // Index 0 is the program path, so this reads the second argument after it; a
                    // missing or non-numeric value throws, and the catch skips the close.
                    int id = Convert.ToInt32(args[2]);
                    Process p = Process.GetProcessById(id);
                    p.CloseMainWindow();
                    p.WaitForExit();
                }
                catch { }
                // Runs even when closing failed, and after the wait when closing succeeded.
                ValriTia.FileAccess.DeleteFileSync(Define.ApplicationFileName.Replace(".exe", ".old"));
            }

            // Handler for unhandled exceptions.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(MyHandler);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            Application.Run(new FrmMain());
        }

        public static void MyHandler(object sender, UnhandledExceptionEventArgs args)
        {
            Exception e = (Exception)args.ExceptionObject;
            MessageBox.Show("MyHandler caught : " + e.Message + "\r\n" + e.StackTrace + "\r\n" + e.Source + "\r\n" + e.TargetSite);
            if (e.InnerException != null)
                MessageBox.Show("\r\nMyHandler caught : " + e.InnerException.Message + "\r\n" + e.InnerException.StackTrace + "\r\n" + e.InnerException.Source + "\r\n" + e.InnerException.TargetSite);
        }
    }
}
