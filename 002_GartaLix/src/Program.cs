/*
 * Runs the game's entry point. When the Steam API is enabled, it first lets Steam decide whether
 * to relaunch the game, and it quits if another process with the same name is already running. It
 * then creates the single main form and drives the shared Idle event for the rest of the run.
 * Under Mono, Idle is raised from a hand-written DoEvents loop. On other runtimes it is raised
 * from Application.Idle.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;

using GartaLix.ObjectSystem.Utils;
using SteamApiNet;

namespace GartaLix
{
    static class Program
    {
        /// <summary>
        /// Raised with a null sender. Under Mono it fires once per pass of the loop in Main,
        /// whether or not messages are waiting. Elsewhere it fires each time Application.Idle
        /// fires, and that event's EventArgs are passed on.
        /// </summary>
        public static event EventHandler Idle;
        
        /// <summary>
        /// Stays null until Main has created the form, so callers that run earlier get null.
        /// </summary>
        public static MainForm MainForm
        {
            get { return mainForm_; }
        }
        
        public static string CompanyName {            
            get { return "Example Studio"; }
        }
        
        public static string Name {            
            get { return "ELRELIN"; }
        }
        
        public static string ShortName {
            get { return "ELRELIN"; }
        }
        
        public static string ArchiveFileName {
            get { return "game.dpk"; }
        }
        
        // Placeholder for the store application id
        public static int SteamAppID{
				get{ return 0; }
        }
        
        [STAThread]
        static int Main(String[] args)
        {
            // When steam_appid.txt is present in the working directory, the restart check is
            // skipped. Otherwise, if RestartAppIfNecessary returns true, this process exits with
            // -1 before any window is created.
            if(GlobalConfig.ENABLE_STEAM_API && !File.Exists("steam_appid.txt"))
	        {
	            if( SteamApi.RestartAppIfNecessary(SteamAppID) )
	            	return -1;	            
	        }

            // The count includes this process, so any value above 1 means another instance with
            // the same process name is running, and this one exits with -1.
            if (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > 1)
                return -1;

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            mainForm_ = new MainForm();

                                    
            // The idle event in Application.Idle doesnt work on mono (although it could be
            // fixed). Instead we will be doing the games message loop in peek mode.
            // This and other reason make the idle event unusable cross-platform.            
            if (Type.GetType("Mono.Runtime") != null)
            {
                mainForm_.Show();
                // The loop ends only when the form is disposed. Until then, Idle runs on every
                // pass, and DoEvents then handles whatever messages are waiting.
                while (!mainForm_.IsDisposed)
                {
                    if (Idle != null)
                    {
                        Idle(null, EventArgs.Empty);
                    }
                    Application.DoEvents();
                }
            }
            else
            {
                Application.Idle += delegate(object sender, EventArgs e)
                {
                    if (Idle != null)
                    {
                        Idle(null, e);
                    }
                };
                Application.Run(mainForm_);
            }
            // Reached after the form closes in either branch.
            return 0;            
        }
        private static MainForm mainForm_ = null;

    }

}
