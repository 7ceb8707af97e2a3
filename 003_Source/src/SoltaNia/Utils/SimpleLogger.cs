/*
 * Writes a warning line to the console as "[location, name] message". The caller's source location
 * is prefixed only when includeFileInfo is set.
 */
using System;
using System.Diagnostics;

namespace GartaLix.ObjectSystem.SoltaNia.Utils
{
    /// <summary>
    /// Class to allow simple console logging with optional file information
    /// </summary>
    public class SimpleLogger
    {
        public static void Warning(string typeName, string objName, string msg, bool includeFileInfo)
        {
            string fileInfo = "";
            if (includeFileInfo)
            {
                // Skipping two frames passes over this method and its direct caller, so the
                // location reported is the caller's caller. File and line data appear only when
                // debug symbols exist.
                StackTrace st = new StackTrace(2, true);
                if (st != null)
                {
                    StackFrame frame = st.GetFrame(0);

                    if (frame != null)
                        fileInfo = frame.GetFileName() + ":" + frame.GetMethod() + ":" + frame.GetFileLineNumber() + ", ";
                }
            }

            Console.WriteLine("[" + fileInfo + objName + "] " + msg);
        }


    }
}
