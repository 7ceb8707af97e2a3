// Stand-in for the absent engine: the bindings of named input actions to keys and mouse buttons.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace Engine.Input
{
    /// <summary>
    /// The bindings file: <c>&lt;InputBindings&gt;</c> holding <c>&lt;Bind Action="name" Key="Up"/&gt;</c> (a
    /// <see cref="Keys"/> name), <c>&lt;Bind Action="name" Mouse="Left"/&gt;</c> (Left, Right, Middle or Wheel), with an
    /// optional <c>Value</c> (default 1) that the axis queries add up. An action may have several bindings.
    /// </summary>
    internal sealed class InputBindings
    {
        private static readonly Binding[] None = new Binding[0];

        private readonly Dictionary<string, List<Binding>> bindings_ = new Dictionary<string, List<Binding>>();

        /// <summary>
        /// Reads the bindings file; a missing or unreadable file gives no bindings.
        /// </summary>
        public static InputBindings Load(string path)
        {
            InputBindings result = new InputBindings();
            if (!File.Exists(path))
            {
                return result;
            }

            try
            {
                XmlDocument document = new XmlDocument();
                document.Load(path);
                foreach (XmlNode node in document.DocumentElement.SelectNodes("Bind"))
                {
                    XmlElement element = (XmlElement)node;
                    string action = element.GetAttribute("Action");
                    Binding binding = Parse(element);
                    if (string.IsNullOrEmpty(action) || (binding == null))
                    {
                        Console.Error.WriteLine("WARNING: {0}: ignored binding: {1}", path, element.OuterXml);
                        continue;
                    }

                    List<Binding> list;
                    if (!result.bindings_.TryGetValue(action, out list))
                    {
                        list = new List<Binding>();
                        result.bindings_.Add(action, list);
                    }

                    list.Add(binding);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("WARNING: {0}: unreadable input bindings: {1}", path, ex.Message);
                result.bindings_.Clear();
            }

            return result;
        }

        public IEnumerable<Binding> Find(string action)
        {
            List<Binding> list;
            if ((action != null) && this.bindings_.TryGetValue(action, out list))
            {
                return list;
            }

            return None;
        }

        private static Binding Parse(XmlElement element)
        {
            Binding binding = new Binding();
            binding.Value = 1.0f;

            string value = element.GetAttribute("Value");
            float number;
            if (value.Length > 0)
            {
                if (!float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                {
                    return null;
                }

                binding.Value = number;
            }

            string key = element.GetAttribute("Key");
            string mouse = element.GetAttribute("Mouse");
            Keys keys;
            MouseButtons buttons;
            if ((key.Length > 0) && Enum.TryParse(key, false, out keys))
            {
                binding.Key = keys;
            }
            else if (mouse == "Wheel")
            {
                binding.IsWheel = true;
            }
            else if ((mouse.Length > 0) && Enum.TryParse(mouse, false, out buttons))
            {
                binding.Button = buttons;
            }
            else
            {
                return null;
            }

            return binding;
        }

        /// <summary>
        /// One key, mouse button or the mouse wheel bound to an action.
        /// </summary>
        internal sealed class Binding
        {
            public Keys? Key;
            public MouseButtons? Button;
            public bool IsWheel;
            public float Value;
        }
    }
}
