// Stand-in for the absent engine: the localized string table.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Engine.Framework
{
    /// <summary>
    /// Localized texts by key, read from a file of the form
    /// <c>&lt;StringTable&gt;&lt;Entry Key="menu_play"&gt;Play&lt;/Entry&gt;...&lt;/StringTable&gt;</c>.
    /// </summary>
    public class StringTable
    {
        private readonly Dictionary<string, string> entries_ = new Dictionary<string, string>();

        /// <summary>
        /// Gets the file name of the string table, before the language code is appended.
        /// </summary>
        public static string DefaultFileName
        {
            get { return "strings.xml"; }
        }

        /// <summary>
        /// Gets the text of <paramref name="key"/>, or the key itself when the table has no such entry.
        /// </summary>
        public string this[string key]
        {
            get { return this.GetValue(key); }
        }

        /// <summary>
        /// Reads a string table file.
        /// </summary>
        public static StringTable Load(string path)
        {
            StringTable table = new StringTable();
            XmlDocument document = new XmlDocument();
            document.Load(path);

            foreach (XmlNode node in document.DocumentElement.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (element != null && element.Name == "Entry" && element.HasAttribute("Key"))
                {
                    table.entries_[element.GetAttribute("Key")] = element.InnerText;
                }
            }

            return table;
        }

        public bool ContainsKey(string key)
        {
            return key != null && this.entries_.ContainsKey(key);
        }

        /// <summary>
        /// Gets the text of <paramref name="key"/>, or the key itself when the table has no such entry.
        /// </summary>
        public string GetValue(string key)
        {
            string value;
            if (key != null && this.entries_.TryGetValue(key, out value))
            {
                return value;
            }

            return key;
        }

        /// <summary>
        /// Identifies a text of a component.
        /// </summary>
        public class ComponentStringId
        {
        }
    }
}
