using System;
using System.Windows.Forms;

namespace G120_Updater
{
    static class Program
    {
        /// <summary>
        /// Exit code of the process. It stays non-zero until UpdateThread completes an update.
        /// </summary>
        private static int _exitCode = 1;

        public static void SetExitCode(int code)
        {
            _exitCode = code;
        }

        [STAThread]
        static int Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new G120_Updater());
            return _exitCode;
        }
    }
}
