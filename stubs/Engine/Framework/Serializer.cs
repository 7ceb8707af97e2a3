// Stand-in for the absent engine: the XML serializer of options, profiles and configuration.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;

namespace Engine.Framework
{
    /// <summary>
    /// Writes an object to XML and reads it back, by reflection. The root element is named after the object's type;
    /// each public read/write property, and each get-only property holding a collection, that is not
    /// [NonSerializable] is a child element named after the property. Simple values are the element's text; an
    /// object holds its own properties, with a type="Name" attribute when its type differs from the declared one; a
    /// collection holds one element per item, named after the item's type. Null values are left out; absent elements
    /// keep the constructor's default.
    /// </summary>
    public class Serializer
    {
        private const string TypeAttributeName = "type";

        private static readonly Dictionary<Type, List<PropertyInfo>> propertiesCache_ = new Dictionary<Type, List<PropertyInfo>>();
        private static readonly Dictionary<string, string[]> vectorMembers_ = new Dictionary<string, string[]>
        {
            { "Vector2", new[] { "X", "Y" } },
            { "Vector3", new[] { "X", "Y", "Z" } },
            { "Color3", new[] { "R", "G", "B" } },
        };

        private readonly Type type_;
        private readonly List<object> writeStack_ = new List<object>();

        public Serializer(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            this.type_ = type;
        }

        #region Writing

        public void Serialize(Stream stream, object value)
        {
            XmlWriterSettings settings = CreateWriterSettings();
            settings.Encoding = new UTF8Encoding(false);

            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                this.Serialize(writer, value);
            }
        }

        public void Serialize(TextWriter textWriter, object value)
        {
            using (XmlWriter writer = XmlWriter.Create(textWriter, CreateWriterSettings()))
            {
                this.Serialize(writer, value);
            }
        }

        private static XmlWriterSettings CreateWriterSettings()
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.CloseOutput = false;
            return settings;
        }

        private void Serialize(XmlWriter writer, object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            writer.WriteStartDocument();
            this.WriteValue(writer, value.GetType().Name, value.GetType(), value);
            writer.WriteEndDocument();
            writer.Flush();
        }

        private void WriteValue(XmlWriter writer, string name, Type declaredType, object value)
        {
            Type type = value.GetType();

            writer.WriteStartElement(XmlConvert.EncodeLocalName(name));

            if (type != declaredType && !type.IsGenericType)
            {
                writer.WriteAttributeString(TypeAttributeName, type.Name);
            }

            if (IsSimple(type))
            {
                writer.WriteString(FormatSimple(value));
            }
            else if (this.writeStack_.Contains(value))
            {
                // A reference back to an object being written: leave it out.
            }
            else
            {
                this.writeStack_.Add(value);

                Type itemType = GetItemType(type);
                if (itemType != null)
                {
                    foreach (object item in (IEnumerable)value)
                    {
                        if (item != null)
                        {
                            this.WriteValue(writer, item.GetType().Name, item.GetType(), item);
                        }
                    }
                }
                else
                {
                    foreach (PropertyInfo property in GetSerializableProperties(type))
                    {
                        object propertyValue;
                        if (!TryGetValue(property, value, out propertyValue) || propertyValue == null)
                        {
                            continue;
                        }

                        if (!IsWritable(property) && GetItemType(propertyValue.GetType()) == null)
                        {
                            continue;
                        }

                        this.WriteValue(writer, property.Name, property.PropertyType, propertyValue);
                    }
                }

                this.writeStack_.RemoveAt(this.writeStack_.Count - 1);
            }

            writer.WriteEndElement();
        }

        private static bool TryGetValue(PropertyInfo property, object target, out object value)
        {
            try
            {
                value = property.GetValue(target, null);
                return true;
            }
            catch (TargetInvocationException)
            {
                // A property that cannot be read in the object's state has nothing to save.
                value = null;
                return false;
            }
        }

        private static string FormatSimple(object value)
        {
            Type type = value.GetType();

            if (value is string)
            {
                return (string)value;
            }

            if (value is bool)
            {
                return (bool)value ? "true" : "false";
            }

            if (value is float)
            {
                return ((float)value).ToString("R", CultureInfo.InvariantCulture);
            }

            if (type.IsEnum)
            {
                return value.ToString();
            }

            string[] members;
            if (vectorMembers_.TryGetValue(type.Name, out members))
            {
                string[] parts = new string[members.Length];
                for (int i = 0; i < members.Length; i++)
                {
                    float component = (float)type.GetField(members[i]).GetValue(value);
                    parts[i] = component.ToString("R", CultureInfo.InvariantCulture);
                }

                return string.Join(" ", parts);
            }

            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        #endregion

        #region Reading

        public object Deserialize(Stream stream)
        {
            XmlDocument document = new XmlDocument();
            document.Load(stream);

            XmlElement root = document.DocumentElement;
            Type type = this.ResolveType(XmlConvert.DecodeName(root.LocalName), this.type_);

            return this.ReadValue(root, type);
        }

        private object ReadValue(XmlElement element, Type declaredType)
        {
            Type type = declaredType;

            string typeName = element.GetAttribute(TypeAttributeName);
            if (typeName.Length > 0)
            {
                type = this.ResolveType(typeName, declaredType);
            }

            if (IsSimple(type))
            {
                return ParseSimple(element.InnerText, type);
            }

            Type itemType = GetItemType(type);
            if (itemType != null)
            {
                IList list = (IList)CreateInstance(type);
                this.ReadCollection(element, itemType, list);
                return list;
            }

            object value = CreateInstance(type);
            List<PropertyInfo> properties = GetSerializableProperties(type);

            foreach (XmlNode node in element.ChildNodes)
            {
                XmlElement child = node as XmlElement;
                if (child == null)
                {
                    continue;
                }

                string name = XmlConvert.DecodeName(child.LocalName);
                PropertyInfo property = properties.Find(p => p.Name == name);
                if (property == null)
                {
                    continue;
                }

                if (IsWritable(property))
                {
                    object propertyValue = this.ReadValue(child, property.PropertyType);
                    property.SetValue(value, propertyValue, null);
                }
                else
                {
                    // A get-only collection is filled in place.
                    object current = property.GetValue(value, null);
                    Type currentItemType = (current != null) ? GetItemType(current.GetType()) : null;
                    if (currentItemType != null)
                    {
                        this.ReadCollection(child, currentItemType, (IList)current);
                    }
                }
            }

            return value;
        }

        private void ReadCollection(XmlElement element, Type itemType, IList list)
        {
            list.Clear();
            foreach (XmlNode node in element.ChildNodes)
            {
                XmlElement child = node as XmlElement;
                if (child == null)
                {
                    continue;
                }

                Type elementType = this.ResolveType(XmlConvert.DecodeName(child.LocalName), itemType);
                list.Add(this.ReadValue(child, elementType));
            }
        }

        private static object ParseSimple(string text, Type type)
        {
            if (type == typeof(string))
            {
                return text;
            }

            text = text.Trim();

            if (type == typeof(bool))
            {
                return XmlConvert.ToBoolean(text.ToLowerInvariant());
            }

            if (type == typeof(float))
            {
                return float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
            }

            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }

            string[] members;
            if (vectorMembers_.TryGetValue(type.Name, out members))
            {
                return CreateVector(type, ParseFloats(text, members.Length));
            }

            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        private static float[] ParseFloats(string text, int count)
        {
            string[] parts = text.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != count)
            {
                throw new FormatException("Expected " + count + " numbers, not \"" + text + "\".");
            }

            float[] values = new float[count];
            for (int i = 0; i < count; i++)
            {
                values[i] = float.Parse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture);
            }

            return values;
        }

        private static object CreateVector(Type type, float[] values)
        {
            Type[] parameterTypes = new Type[values.Length];
            object[] arguments = new object[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                parameterTypes[i] = typeof(float);
                arguments[i] = values[i];
            }

            return type.GetConstructor(parameterTypes).Invoke(arguments);
        }

        private static object CreateInstance(Type type)
        {
            ConstructorInfo constructor = type.GetConstructor(
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
            if (constructor == null || type.IsAbstract)
            {
                throw new InvalidDataException("The type " + type.FullName + " has no parameterless constructor to read it with.");
            }

            return constructor.Invoke(null);
        }

        /// <summary>
        /// Finds the type named <paramref name="name"/> (its Name or its full name) that can stand for
        /// <paramref name="baseType"/>, in the project's referenced assemblies, the engine, mscorlib and the assemblies of
        /// the types being read.
        /// </summary>
        private Type ResolveType(string name, Type baseType)
        {
            if (baseType.Name == name || baseType.FullName == name)
            {
                return baseType;
            }

            List<Assembly> assemblies = new List<Assembly>(Project.ReferencedAssemblies);
            assemblies.Add(typeof(Serializer).Assembly);
            assemblies.Add(typeof(object).Assembly);
            assemblies.Add(baseType.Assembly);
            assemblies.Add(this.type_.Assembly);

            foreach (Assembly assembly in assemblies)
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    types = ex.Types;
                }

                foreach (Type type in types)
                {
                    if (type != null && (type.Name == name || type.FullName == name) && baseType.IsAssignableFrom(type))
                    {
                        return type;
                    }
                }
            }

            throw new InvalidDataException("Unknown type \"" + name + "\" for " + baseType.FullName + ".");
        }

        #endregion

        #region Types and properties

        private static bool IsSimple(Type type)
        {
            return type.IsPrimitive || type.IsEnum || type == typeof(string)
                || (vectorMembers_.ContainsKey(type.Name) && type.Namespace != null && type.Namespace.StartsWith("Engine"));
        }

        /// <summary>
        /// Gets the item type of a list (a List&lt;T&gt; or a class derived from one), or null when the type is no list.
        /// </summary>
        private static Type GetItemType(Type type)
        {
            if (typeof(IList).IsAssignableFrom(type))
            {
                foreach (Type implemented in type.GetInterfaces())
                {
                    if (implemented.IsGenericType && implemented.GetGenericTypeDefinition() == typeof(IList<>))
                    {
                        return implemented.GetGenericArguments()[0];
                    }
                }
            }

            return null;
        }

        private static bool IsWritable(PropertyInfo property)
        {
            MethodInfo setter = property.GetSetMethod();
            return setter != null;
        }

        private static List<PropertyInfo> GetSerializableProperties(Type type)
        {
            List<PropertyInfo> properties;
            lock (propertiesCache_)
            {
                if (propertiesCache_.TryGetValue(type, out properties))
                {
                    return properties;
                }
            }

            properties = new List<PropertyInfo>();
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.GetIndexParameters().Length > 0 || property.GetGetMethod() == null
                    || IsNonSerializable(property) || typeof(Delegate).IsAssignableFrom(property.PropertyType))
                {
                    continue;
                }

                // A property hidden by one of the same name in a derived class is left to the derived one.
                int index = properties.FindIndex(p => p.Name == property.Name);
                if (index >= 0)
                {
                    if (property.DeclaringType.IsSubclassOf(properties[index].DeclaringType))
                    {
                        properties[index] = property;
                    }

                    continue;
                }

                properties.Add(property);
            }

            lock (propertiesCache_)
            {
                propertiesCache_[type] = properties;
            }

            return properties;
        }

        private static bool IsNonSerializable(PropertyInfo property)
        {
            return Attribute.IsDefined(property, typeof(NonSerializableAttribute), true);
        }

        #endregion
    }
}
