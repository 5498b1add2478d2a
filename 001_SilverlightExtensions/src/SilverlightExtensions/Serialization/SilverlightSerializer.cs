/*
 * Writes a value as a one-byte kind tag followed by its payload. It recurses into list items and
 * into each public, readable, writable, non-indexed property, writing the property's name before
 * its value. Reading walks the same tags in the same order. The requested type is used only to
 * pick the collection or object to create and the types of its members. Serialize and Deserialize
 * therefore have to be used as a pair on the same shape of data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace RalteNia.SilverlightExtensions.Serialization
{
    /// <summary>
    /// Serializes an object's public read/write properties to bytes and back: bools, ints, strings, dates,
    /// lists, arrays and other collections, and objects made of these. Each property is stored under its name.
    /// A list comes back as the property's own collection type, or as a List for an interface.
    /// </summary>
    public static class SilverlightSerializer
    {
        /// <summary>
        /// The tag byte written before every value, with Null as 0 through Object as 6; reordering
        /// or inserting members changes what already-stored bytes mean.
        /// </summary>
        private enum Kind : byte
        {
            Null,
            Boolean,
            Integer,
            Text,
            Date,
            List,
            Object
        }

        public static byte[] Serialize(object item)
        {
            return Serialize(item, false);
        }

        /// <param name="makeVerbose">Kept for the callers: the properties are always stored by name.</param>
        public static byte[] Serialize(object item, bool makeVerbose)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    Write(writer, item);
                }

                // ToArray is taken after the writer's using block has flushed and closed the
                // stream; a MemoryStream still returns its bytes once closed.
                return stream.ToArray();
            }
        }

        public static T Deserialize<T>(byte[] data)
        {
            using (BinaryReader reader = new BinaryReader(new MemoryStream(data)))
            {
                // A Null tag at the top makes Read return null, and the cast then fails when T is
                // a value type.
                return (T)Read(reader, typeof(T));
            }
        }

        /// <summary>
        /// Indexers are left out because the writer reads each property with GetValue(value, null),
        /// which takes no index. The order of properties does not matter to the reader, which
        /// matches them by name.
        /// </summary>
        private static IEnumerable<PropertyInfo> Properties(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(property => property.GetGetMethod() != null && property.GetSetMethod() != null && property.GetIndexParameters().Length == 0);
        }

        private static void Write(BinaryWriter writer, object value)
        {
            if (value == null)
            {
                writer.Write((byte)Kind.Null);
            }
            else if (value is bool)
            {
                writer.Write((byte)Kind.Boolean);
                writer.Write((bool)value);
            }
            else if (value is int)
            {
                writer.Write((byte)Kind.Integer);
                writer.Write((int)value);
            }
            else if (value is string)
            {
                writer.Write((byte)Kind.Text);
                writer.Write((string)value);
            }
            else if (value is DateTime)
            {
                writer.Write((byte)Kind.Date);
                writer.Write(((DateTime)value).Ticks);
                // The DateTimeKind is stored beside the ticks so that a Utc or Local date comes
                // back with the same Kind.
                writer.Write((int)((DateTime)value).Kind);
            }
            else if (value is IList)
            {
                // Arrays and List<T> both implement IList, so this test comes before the object
                // branch and they are written as their items.
                IList list = (IList)value;
                writer.Write((byte)Kind.List);
                writer.Write(list.Count);
                foreach (object item in list)
                {
                    Write(writer, item);
                }
            }
            else
            {
                // The count goes ahead of the name/value pairs so that the reader knows how many
                // pairs to read.
                List<PropertyInfo> properties = Properties(value.GetType()).ToList();
                writer.Write((byte)Kind.Object);
                writer.Write(properties.Count);
                foreach (PropertyInfo property in properties)
                {
                    writer.Write(property.Name);
                    Write(writer, property.GetValue(value, null));
                }
            }
        }

        private static object Read(BinaryReader reader, Type type)
        {
            switch ((Kind)reader.ReadByte())
            {
                case Kind.Null:
                    return null;
                case Kind.Boolean:
                    return reader.ReadBoolean();
                case Kind.Integer:
                    return reader.ReadInt32();
                case Kind.Text:
                    return reader.ReadString();
                case Kind.Date:
                    return new DateTime(reader.ReadInt64(), (DateTimeKind)reader.ReadInt32());
                case Kind.List:
                    // Picks the item type, for example int[] gives int, List<string> gives string,
                    // and a non-generic ArrayList gives object.
                    Type itemType = type.IsArray ? type.GetElementType() : type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
                    // A concrete IList type, such as an ObservableCollection<T>, is created as
                    // itself through its parameterless constructor. An array, an interface such as
                    // IList<T>, or an abstract type gets a List<itemType> instead.
                    IList list = (IList)Activator.CreateInstance(!type.IsArray && !type.IsAbstract && typeof(IList).IsAssignableFrom(type) ? type : typeof(List<>).MakeGenericType(itemType));
                    // The count is read once in the initializer; a count of zero gives an empty
                    // collection.
                    for (int count = reader.ReadInt32(); count > 0; count--)
                    {
                        list.Add(Read(reader, itemType));
                    }

                    // An array cannot grow, so items are collected in the list first and then
                    // copied into an array of the exact element type and length.
                    if (type.IsArray)
                    {
                        Array array = Array.CreateInstance(itemType, list.Count);
                        list.CopyTo(array, 0);
                        return array;
                    }

                    return list;
                // Covers Kind.Object and also any tag byte outside the enum; the type needs a
                // public parameterless constructor.
                default:
                    object item = Activator.CreateInstance(type);
                    for (int count = reader.ReadInt32(); count > 0; count--)
                    {
                        // A stored name with no matching property is still read, using
                        // typeof(object), so that the stream stays in step. A nested object is
                        // then created as a plain object whose fields all match no property, and
                        // their values are read and dropped.
                        PropertyInfo property = type.GetProperty(reader.ReadString());
                        object value = Read(reader, property != null ? property.PropertyType : typeof(object));
                        // The value of a property that cannot be set has already been consumed, so
                        // skipping it here keeps the stream aligned.
                        if (property != null && property.GetSetMethod() != null)
                        {
                            property.SetValue(item, value, null);
                        }
                    }

                    return item;
            }
        }
    }
}
