// Stand-in for the Sterling object database: the base of custom serializers. A registered
// serializer writes and reads every stored value whose type it accepts.
using System;
using System.IO;

namespace Wintellect.Sterling.Serialization
{
    public abstract class BaseSerializer
    {
        public abstract bool CanSerialize(Type targetType);

        public abstract void Serialize(object target, BinaryWriter writer);

        public abstract object Deserialize(Type type, BinaryReader reader);
    }
}
