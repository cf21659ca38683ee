/*
 * Reads a single command-line switch that names which checker to run, then lets that checker
 * detect, install or offer a download. A missing switch, extra arguments or an unknown switch only
 * show the usage text.
 */
using System;
using System.Windows.Forms;
using CheckProgInstall.DerivedClasses;

namespace CheckProgInstall
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] Args)            
        {
            string Usage = "Usage: CheckProgInstall /Option [VLC/DN35SP1/ADBE]";
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Zero arguments, or two or more, show the usage text and exit.
            if (Args.Length != 1)
            {
                MessageBox.Show(Usage);
                return;
            }
            // Matching is case-sensitive, so /vlc falls through to the default case.
            switch(Args[0])
            {
                case "/VLC":
                {
                    CCheckVlcInstall Checker = new CCheckVlcInstall();
                    Checker.PerformCheck();
                    return;
                }
                case "/DN35SP1":
                {
                    CCheckDotNet35Sp1Install Checker = new CCheckDotNet35Sp1Install();
                    Checker.PerformCheck();
                    return;
                }
                case "/ADBE":
                {
                    CCheckAccessDbEngineInstall Checker = new CCheckAccessDbEngineInstall();
                    Checker.PerformCheck();
                    return;
                }
                default:
                    MessageBox.Show(Usage);
                    return;                                                        

            }
        }
    }
}
