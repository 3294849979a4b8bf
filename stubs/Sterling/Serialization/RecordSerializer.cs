// Stand-in for the Sterling object database: the binary format of stored values. Each value is a
// tag byte and its data; classes and collections carry their runtime type name, so values held in
// object-typed properties come back as what they were. Registered serializers take precedence
// for the types they accept.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Wintellect.Sterling.Serialization
{
    internal sealed class RecordSerializer
    {
        private static readonly ConcurrentDictionary<Type, PropertyInfo[]> PropertiesByType = new ConcurrentDictionary<Type, PropertyInfo[]>();
        private static readonly ConcurrentDictionary<string, Type> TypesByName = new ConcurrentDictionary<string, Type>();

        private readonly List<BaseSerializer> serializers;

        public RecordSerializer(List<BaseSerializer> serializers)
        {
            this.serializers = serializers;
        }

        private enum Tag : byte
        {
            Null,
            Custom,
            Boolean,
            Byte,
            SByte,
            Int16,
            UInt16,
            Int32,
            UInt32,
            Int64,
            UInt64,
            Single,
            Double,
            Decimal,
            Char,
            String,
            DateTime,
            DateTimeOffset,
            TimeSpan,
            Guid,
            Enum,
            Uri,
            Stream,
            Bytes,
            Array,
            List,
            Object
        }

        public void Write(BinaryWriter writer, object value)
        {
            Write(writer, value, new HashSet<object>(ReferenceEqualityComparer.Instance));
        }

        public object Read(BinaryReader reader)
        {
            var tag = (Tag)reader.ReadByte();
            switch (tag)
            {
                case Tag.Null:
                    return null;
                case Tag.Custom:
                    return ReadCustom(reader);
                case Tag.Boolean:
                    return reader.ReadBoolean();
                case Tag.Byte:
                    return reader.ReadByte();
                case Tag.SByte:
                    return reader.ReadSByte();
                case Tag.Int16:
                    return reader.ReadInt16();
                case Tag.UInt16:
                    return reader.ReadUInt16();
                case Tag.Int32:
                    return reader.ReadInt32();
                case Tag.UInt32:
                    return reader.ReadUInt32();
                case Tag.Int64:
                    return reader.ReadInt64();
                case Tag.UInt64:
                    return reader.ReadUInt64();
                case Tag.Single:
                    return reader.ReadSingle();
                case Tag.Double:
                    return reader.ReadDouble();
                case Tag.Decimal:
                    return reader.ReadDecimal();
                case Tag.Char:
                    return (char)reader.ReadUInt16();
                case Tag.String:
                    return reader.ReadString();
                case Tag.DateTime:
                    return DateTime.FromBinary(reader.ReadInt64());
                case Tag.DateTimeOffset:
                    return new DateTimeOffset(reader.ReadInt64(), new TimeSpan(reader.ReadInt64()));
                case Tag.TimeSpan:
                    return new TimeSpan(reader.ReadInt64());
                case Tag.Guid:
                    return new Guid(reader.ReadBytes(16));
                case Tag.Enum:
                    return ReadEnum(reader);
                case Tag.Uri:
                    return new Uri(reader.ReadString(), UriKind.RelativeOrAbsolute);
                case Tag.Stream:
                    return ReadStream(reader);
                case Tag.Bytes:
                    return reader.ReadBytes(reader.ReadInt32());
                case Tag.Array:
                    return ReadArray(reader);
                case Tag.List:
                    return ReadList(reader);
                case Tag.Object:
                    return ReadObject(reader);
                default:
                    throw new InvalidDataException("Unknown value tag " + (byte)tag + " in a Sterling record.");
            }
        }

        /// <summary>
        /// path holds the objects being written above this one; a reference back to one of them
        /// is stored as null.
        /// </summary>
        private void Write(BinaryWriter writer, object value, HashSet<object> path)
        {
            if (value == null)
            {
                writer.Write((byte)Tag.Null);
                return;
            }
            var type = value.GetType();
            var custom = FindSerializer(type);
            if (custom != null)
            {
                writer.Write((byte)Tag.Custom);
                writer.Write(NameOf(type));
                custom.Serialize(value, writer);
                return;
            }
            if (type.IsEnum)
            {
                writer.Write((byte)Tag.Enum);
                writer.Write(NameOf(type));
                Write(writer, Convert.ChangeType(value, Enum.GetUnderlyingType(type)), path);
                return;
            }
            if (WriteSimple(writer, value))
            {
                return;
            }
            if (value is Delegate || value is MemberInfo || value is IntPtr || value is UIntPtr || (!type.IsValueType && !path.Add(value)))
            {
                writer.Write((byte)Tag.Null);
                return;
            }
            try
            {
                var array = value as Array;
                var list = value as IList;
                if (array != null && array.Rank == 1)
                {
                    writer.Write((byte)Tag.Array);
                    writer.Write(NameOf(type.GetElementType()));
                    writer.Write(array.Length);
                    foreach (var item in array)
                    {
                        Write(writer, item, path);
                    }
                }
                else if (array == null && list != null)
                {
                    writer.Write((byte)Tag.List);
                    writer.Write(NameOf(type));
                    writer.Write(list.Count);
                    foreach (var item in list)
                    {
                        Write(writer, item, path);
                    }
                }
                else if (array != null)
                {
                    writer.Write((byte)Tag.Null);
                }
                else
                {
                    // A nested class object is written inline here with all its properties,
                    // whatever its type; the Sterling library instead saves a property value whose
                    // class has its own table definition into that table and keeps only its key in
                    // the parent record.
                    var properties = PropertiesOf(type);
                    writer.Write((byte)Tag.Object);
                    writer.Write(NameOf(type));
                    writer.Write(properties.Length);
                    foreach (var property in properties)
                    {
                        writer.Write(property.Name);
                        Write(writer, property.GetValue(value), path);
                    }
                }
            }
            finally
            {
                path.Remove(value);
            }
        }

        private static bool WriteSimple(BinaryWriter writer, object value)
        {
            switch (value)
            {
                case bool v:
                    writer.Write((byte)Tag.Boolean);
                    writer.Write(v);
                    return true;
                case byte v:
                    writer.Write((byte)Tag.Byte);
                    writer.Write(v);
                    return true;
                case sbyte v:
                    writer.Write((byte)Tag.SByte);
                    writer.Write(v);
                    return true;
                case short v:
                    writer.Write((byte)Tag.Int16);
                    writer.Write(v);
                    return true;
                case ushort v:
                    writer.Write((byte)Tag.UInt16);
                    writer.Write(v);
                    return true;
                case int v:
                    writer.Write((byte)Tag.Int32);
                    writer.Write(v);
                    return true;
                case uint v:
                    writer.Write((byte)Tag.UInt32);
                    writer.Write(v);
                    return true;
                case long v:
                    writer.Write((byte)Tag.Int64);
                    writer.Write(v);
                    return true;
                case ulong v:
                    writer.Write((byte)Tag.UInt64);
                    writer.Write(v);
                    return true;
                case float v:
                    writer.Write((byte)Tag.Single);
                    writer.Write(v);
                    return true;
                case double v:
                    writer.Write((byte)Tag.Double);
                    writer.Write(v);
                    return true;
                case decimal v:
                    writer.Write((byte)Tag.Decimal);
                    writer.Write(v);
                    return true;
                case char v:
                    writer.Write((byte)Tag.Char);
                    writer.Write((ushort)v);
                    return true;
                case string v:
                    writer.Write((byte)Tag.String);
                    writer.Write(v);
                    return true;
                case DateTime v:
                    writer.Write((byte)Tag.DateTime);
                    writer.Write(v.ToBinary());
                    return true;
                case DateTimeOffset v:
                    writer.Write((byte)Tag.DateTimeOffset);
                    writer.Write(v.Ticks);
                    writer.Write(v.Offset.Ticks);
                    return true;
                case TimeSpan v:
                    writer.Write((byte)Tag.TimeSpan);
                    writer.Write(v.Ticks);
                    return true;
                case Guid v:
                    writer.Write((byte)Tag.Guid);
                    writer.Write(v.ToByteArray());
                    return true;
                case Uri v:
                    writer.Write((byte)Tag.Uri);
                    writer.Write(v.OriginalString);
                    return true;
                case byte[] v:
                    writer.Write((byte)Tag.Bytes);
                    writer.Write(v.Length);
                    writer.Write(v);
                    return true;
                case Stream v:
                    WriteStream(writer, v);
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// A stream is stored as all its bytes; one that cannot seek is stored as null.
        /// </summary>
        private static void WriteStream(BinaryWriter writer, Stream stream)
        {
            if (!stream.CanSeek || !stream.CanRead)
            {
                writer.Write((byte)Tag.Null);
                return;
            }
            var position = stream.Position;
            var bytes = new MemoryStream();
            stream.Position = 0;
            stream.CopyTo(bytes);
            stream.Position = position;
            writer.Write((byte)Tag.Stream);
            writer.Write((int)bytes.Length);
            writer.Write(bytes.GetBuffer(), 0, (int)bytes.Length);
        }

        private static object ReadStream(BinaryReader reader)
        {
            var stream = new MemoryStream();
            var bytes = reader.ReadBytes(reader.ReadInt32());
            stream.Write(bytes, 0, bytes.Length);
            stream.Position = 0;
            return stream;
        }

        private object ReadCustom(BinaryReader reader)
        {
            var name = reader.ReadString();
            var type = ResolveType(name);
            var custom = type == null ? null : FindSerializer(type);
            if (custom == null)
            {
                throw new InvalidDataException("No registered serializer reads the stored " + name + ".");
            }
            return custom.Deserialize(type, reader);
        }

        private object ReadEnum(BinaryReader reader)
        {
            var type = ResolveType(reader.ReadString());
            var value = Read(reader);
            if (type == null || value == null)
            {
                return null;
            }
            return Enum.ToObject(type, value);
        }

        private object ReadArray(BinaryReader reader)
        {
            var elementType = ResolveType(reader.ReadString());
            var length = reader.ReadInt32();
            var array = elementType == null ? null : Array.CreateInstance(elementType, length);
            for (int i = 0; i < length; i++)
            {
                var item = Read(reader);
                if (array != null && Fits(elementType, item))
                {
                    array.SetValue(item, i);
                }
            }
            return array;
        }

        private object ReadList(BinaryReader reader)
        {
            var type = ResolveType(reader.ReadString());
            var count = reader.ReadInt32();
            var list = type == null ? null : Create(type) as IList;
            var elementType = list == null ? typeof(object) : ElementTypeOf(type);
            for (int i = 0; i < count; i++)
            {
                var item = Read(reader);
                if (list != null && Fits(elementType, item))
                {
                    list.Add(item);
                }
            }
            return list;
        }

        /// <summary>
        /// Properties no longer present, or whose type no longer fits the stored value, are
        /// skipped; a type without a parameterless constructor reads back as null.
        /// </summary>
        private object ReadObject(BinaryReader reader)
        {
            var type = ResolveType(reader.ReadString());
            var count = reader.ReadInt32();
            var instance = type == null ? null : Create(type);
            for (int i = 0; i < count; i++)
            {
                var name = reader.ReadString();
                var value = Read(reader);
                if (instance == null)
                {
                    continue;
                }
                var property = PropertiesOf(type).FirstOrDefault(candidate => candidate.Name == name);
                if (property != null && Fits(property.PropertyType, value))
                {
                    property.SetValue(instance, value);
                }
            }
            return instance;
        }

        private BaseSerializer FindSerializer(Type type)
        {
            lock (serializers)
            {
                return serializers.FirstOrDefault(serializer => serializer.CanSerialize(type));
            }
        }

        /// <summary>
        /// Public instance properties with a public getter and setter, not marked SterlingIgnore.
        /// </summary>
        private static PropertyInfo[] PropertiesOf(Type type)
        {
            return PropertiesByType.GetOrAdd(type, t => t.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(property => property.GetIndexParameters().Length == 0
                    && property.GetGetMethod() != null
                    && property.GetSetMethod() != null
                    && !property.IsDefined(typeof(SterlingIgnoreAttribute), true))
                .ToArray());
        }

        private static object Create(Type type)
        {
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            if (type.IsAbstract)
            {
                return null;
            }
            var constructor = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
            return constructor == null ? null : constructor.Invoke(null);
        }

        private static Type ElementTypeOf(Type listType)
        {
            var generic = listType.GetInterfaces()
                .FirstOrDefault(candidate => candidate.IsGenericType && candidate.GetGenericTypeDefinition() == typeof(IList<>));
            return generic == null ? typeof(object) : generic.GetGenericArguments()[0];
        }

        private static bool Fits(Type target, object value)
        {
            if (value == null)
            {
                return !target.IsValueType || Nullable.GetUnderlyingType(target) != null;
            }
            return target.IsInstanceOfType(value);
        }

        private static string NameOf(Type type)
        {
            return type.FullName + ", " + type.Assembly.GetName().Name;
        }

        /// <summary>
        /// Resolves a stored type name by loading its assembly, else among the loaded assemblies;
        /// null when the type is gone.
        /// </summary>
        private static Type ResolveType(string name)
        {
            Type type;
            if (TypesByName.TryGetValue(name, out type))
            {
                return type;
            }
            try
            {
                type = Type.GetType(name, false);
            }
            catch (IOException)
            {
            }
            if (type == null)
            {
                var fullName = name.Substring(0, name.LastIndexOf(", ", StringComparison.Ordinal));
                type = AppDomain.CurrentDomain.GetAssemblies()
                    .Select(assembly => assembly.GetType(fullName, false))
                    .FirstOrDefault(candidate => candidate != null);
            }
            if (type != null)
            {
                TypesByName[name] = type;
            }
            return type;
        }
    }
}
