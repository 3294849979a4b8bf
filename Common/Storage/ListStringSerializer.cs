/*
 * Serializes List<string> for Sterling by writing the element count as a string, then each element
 * in order. Deserialize reads them back in that same order.
 */
using System.Collections.Generic;
using System.IO;

using Wintellect.Sterling.Serialization;

namespace RenbeRia.Silverlight.Play.Common.Storage
{
    public class ListStringSerializer : BaseSerializer
    {
        public override bool CanSerialize(System.Type targetType)
        {
            return targetType.Equals(typeof(List<string>));
        }

        public override void Serialize(object target, System.IO.BinaryWriter writer)
        {
            var list = (List<string>)target;

            // Deserialize parses this text with Convert.ToInt16, so the count must stay within
            // 32767.
            writer.Write(list.Count.ToString());

            foreach (var item in list)
            {
                writer.Write(item);
            }
        }

        public override object Deserialize(System.Type type, System.IO.BinaryReader reader)
        {
            var list = new List<string>();
            var count = System.Convert.ToInt16(reader.ReadString());

            for (int i = 0; i < count; i++)
            {
                list.Add(reader.ReadString());
            }

            return list;
        }
    }
}
