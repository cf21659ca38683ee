/*
 * Makes sure a required program is present by running a chain of fallbacks: check, then install
 * from disc, then offer a web download. Subclasses supply the setup file name, download message
 * and URL through the constructor, and override CheckInstall with their own detection.
 * PerformCheck drives the chain and stops at the first step that succeeds. The drive root comes
 * from the working directory at construction time, so the checker must be created while the
 * current directory is on the install media.
 */
using System;
using System.IO;
using System.Diagnostics;
using Microsoft.Win32;
using System.Windows.Forms;


namespace CheckProgInstall
{
    public class CCheckProgInstallBase
    {
        protected string m_OS;
        protected string m_CurrentDir;
        protected string m_RootDrive;
        protected string m_DlMsg;
        protected string m_DlUrl;
        protected string m_ProgCdSetup;
        public CCheckProgInstallBase(string ProgCdSetup, string DlMsg, string DlUrl)
        {
            // m_OS is set here but nothing reads it.
            this.m_OS = "Xp";
            this.m_CurrentDir = Environment.CurrentDirectory;
            // For a current directory of D:\Setup this yields D:\, which InstallFromCD joins with
            // the Tools folder.
            this.m_RootDrive = Path.GetPathRoot(m_CurrentDir);
            this.m_ProgCdSetup = ProgCdSetup;
            this.m_DlMsg = DlMsg;
            this.m_DlUrl = DlUrl;
        }

        public virtual bool CheckInstall()
        {
            return false;
        }

        public virtual bool InstallFromCD()
        {
            if ((m_RootDrive == null) || (m_RootDrive == ""))
            {
                return false;
            }
            // Example: root D:\ and setup vlc-2.0.5-win32.exe give D:\Tools\vlc-2.0.5-win32.exe.
            string FullPath = m_RootDrive + "Tools\\" + m_ProgCdSetup;
            if(!File.Exists(FullPath))
            {
                return false;
            }
            try
            {
                // Success means only that the process launched; setup is not awaited and its
                // result is not checked.
                Process.Start(FullPath);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public virtual bool DownloadFromWeb()
        {
            if (ShowDownloadDialog(m_DlMsg, m_DlUrl))
            {
                return true;
            }
            return false;
        }

        protected bool ShowDownloadDialog(string MessageStr, string DownloadLink)
        {
            using (CDlFromWebForm DlForm = new CDlFromWebForm(MessageStr, DownloadLink))
            {
                // Any result other than OK, including closing the window, counts as no download.
                if (DlForm.ShowDialog() == DialogResult.OK)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns true whatever the outcome, so callers cannot tell whether the program ended up
        /// installed.
        /// </summary>
        public bool PerformCheck()
        {
            if (!this.CheckInstall())
            {
                if(!InstallFromCD())
                {
                    DownloadFromWeb();
                }
            }

            return true;
        }

    }

}
