/*
 * Defines three checkers, each passing its setup file name, download prompt and URL to the base
 * class and detecting an existing install by reading the registry. The Access database engine
 * counts as present when its OLE DB provider's CLSID key exists. VLC counts as present when its
 * InstallDir value exists. .NET 3.5 counts as present only when both its Install and SP values
 * equal one. Each key is opened read-only, and a missing key or value means not installed.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace CheckProgInstall.DerivedClasses
{
    class CCheckAccessDbEngineInstall : CCheckProgInstallBase
    {
        public CCheckAccessDbEngineInstall()
            : base("AccessDatabaseEngine_x86_2010.exe", "Download the database drivers...",
                    "http://download.microsoft.com/download/2/4/3/24375141-E08D-4803-AB0E-10F2E3A07AAA/AccessDatabaseEngine.exe")
        {
            return;
        }

        /// <summary>
        /// Only the key's existence is tested; its values are not read.
        /// </summary>
        public override bool CheckInstall()
        {
            string BaseKey = "Microsoft.ACE.OLEDB.12.0\\CLSID";
            RegistryKey regkey = Registry.ClassesRoot;
            regkey = regkey.OpenSubKey(BaseKey, false);
            if (regkey == null)
            {
                return false;
            }
            regkey.Close();
            return true;

        }
    }

    class CCheckVlcInstall : CCheckProgInstallBase
    {

        public CCheckVlcInstall()
            : base("vlc-2.0.5-win32.exe", "Download the VLC media player for playing the MP4 demo videos...",
                    "http://nchc.dl.sourceforge.net/project/vlc/2.0.5/win32/vlc-2.0.5-win32.exe")
        {
            return;
        }

        /// <summary>
        /// The InstallDir value must exist, but its path is not checked against the disk.
        /// </summary>
        public override bool CheckInstall()
        {
            string SubKey = @"SOFTWARE\VideoLAN\VLC";
            string ValueName = "InstallDir";
            RegistryKey regkey = Registry.LocalMachine;
            regkey = regkey.OpenSubKey(SubKey, false);
            if (regkey == null)
            {
                return false;
            }
            using (regkey)
            {
                if(regkey.GetValue(ValueName) == null)
                {
                    return false;
                }
                return true;
            }
        }
    }

    class CCheckDotNet35Sp1Install : CCheckProgInstallBase
    {
        public CCheckDotNet35Sp1Install()
            : base("dotnetfx35.exe", "Download the .Net Framework 3.5...",
                    "www.microsoft.com/en-in/download/details.aspx?id=25150")
        {
            return;
        }

        public override bool CheckInstall()
        {
            string InstallValueName = "Install";
            string Version = "3.5";
            string SpValueName = "SP";
            string RequiredSp = "1";
            // Produces SOFTWARE\Microsoft\NET Framework Setup\NDP\v3.5 under HKLM.
            string SubKey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v" + 
                            Version;
            RegistryKey regkey = Registry.LocalMachine;
            regkey = regkey.OpenSubKey(SubKey, false);
            if (regkey == null)
            {
                return false;
            }
            using (regkey)
            {
                if (regkey.GetValue(InstallValueName) == null)
                {
                    return false;
                }

                object InstallValue = regkey.GetValue(InstallValueName);
                // ToString turns a DWORD 1 into "1", so the text comparison works for numeric
                // values.
                if (InstallValue.ToString() != "1")
                {
                    return false;
                }
                if (regkey.GetValue(SpValueName) == null)
                {
                    return false;
                }
                object SpValue = regkey.GetValue(SpValueName);
           
                // This is an exact match, not a minimum: an SP value of 2 would fail here and fall
                // through to installing.
                if (SpValue.ToString() != RequiredSp)
                {
                    return false;
                }
                return true;
            }
            
        }
    }

}
