// Stand-in for the absent engine: the process's command line.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

namespace Engine.Framework
{
    /// <summary>
    /// The arguments the program was started with: switches <c>-name</c> or <c>-name=value</c> (example:
    /// <c>-windowed</c>, <c>-size=1280x720</c>, <c>-lang=ru</c>) and positional values without a leading dash (example:
    /// <c>menu</c>, <c>cutscene</c>, a level name).
    /// </summary>
    public static class CommandLine
    {
        private static readonly Dictionary<string, string> switches_ =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private static readonly List<string> values_ = new List<string>();

        static CommandLine()
        {
            string[] args = Environment.GetCommandLineArgs();

            // The first argument is the program.
            for (int i = 1; i < args.Length; i++)
            {
                string arg = args[i];

                if (arg.Length > 1 && arg[0] == '-')
                {
                    string name = arg.TrimStart('-');
                    string value = string.Empty;
                    int separator = name.IndexOf('=');

                    if (separator >= 0)
                    {
                        value = name.Substring(separator + 1);
                        name = name.Substring(0, separator);
                    }

                    switches_[name] = value;
                }
                else if (arg.Length > 0)
                {
                    values_.Add(arg);
                }
            }
        }

        /// <summary>
        /// Gets the number of positional values.
        /// </summary>
        public static int Count
        {
            get { return values_.Count; }
        }

        /// <summary>
        /// Gets whether the switch <paramref name="name"/> is given.
        /// </summary>
        public static bool Contains(string name)
        {
            return switches_.ContainsKey(name);
        }

        /// <summary>
        /// Gets the value of the switch <paramref name="name"/>: a string, or a size written "1280x720".
        /// </summary>
        public static T GetValue<T>(string name)
        {
            string value;
            if (!switches_.TryGetValue(name, out value))
            {
                throw new KeyNotFoundException("The command line has no switch -" + name + ".");
            }

            return Convert<T>(value);
        }

        /// <summary>
        /// Gets the positional value at <paramref name="index"/>.
        /// </summary>
        public static T GetValue<T>(int index)
        {
            return Convert<T>(values_[index]);
        }

        private static T Convert<T>(string value)
        {
            if (typeof(T) == typeof(Size))
            {
                string[] parts = value.Split('x', 'X', ',', ' ');
                if (parts.Length != 2)
                {
                    throw new FormatException("A size is written as WIDTHxHEIGHT, not \"" + value + "\".");
                }

                return (T)(object)new Size(
                    int.Parse(parts[0], CultureInfo.InvariantCulture), int.Parse(parts[1], CultureInfo.InvariantCulture));
            }

            return (T)System.Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
