// Stand-in for the absent engine: the debug category and debug output.
using System;

namespace Engine.Framework
{
    /// <summary>
    /// The debug category the game's debug displays check (0: none), chosen with the debug keys, and the debug log.
    /// </summary>
    public static class Debug
    {
        /// <summary>
        /// Gets the current debug category.
        /// </summary>
        public static int Category { get; private set; }

        /// <summary>
        /// Handles a debug key (the name of a System.Windows.Forms.Keys value): D0 to D9 choose the debug category.
        /// </summary>
        /// <returns>Whether the key was handled.</returns>
        public static bool HandleDebugKeys(string key)
        {
            if (key != null && key.Length == 2 && key[0] == 'D' && char.IsDigit(key[1]))
            {
                Category = key[1] - '0';
                Console.WriteLine("Debug category: " + Category);
                return true;
            }

            return false;
        }

        public static void WriteLine(string message)
        {
            if (Project.DisplayDebugLogs)
            {
                Console.WriteLine(message);
            }
        }

        public static void WriteLine(string format, params object[] args)
        {
            if (Project.DisplayDebugLogs)
            {
                Console.WriteLine(format, args);
            }
        }
    }
}
