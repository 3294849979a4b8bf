/*
 * Category read from JSON, compared and hashed by numeric id only, so two categories with the same
 * id but different names count as equal.
 */
using System;

namespace RenbeRia.Silverlight.Play.Common.Models
{
    public class Category : IEquatable<Category>
    {
        public string name { get; set; }
        public int id { get; set; }
        public string iconLink { get; set; }
        public int type { get; set; }
        public ContentType ContentType
        {
            get
            {
                // Types 1, 2 and 3 map to LIVE, VOD and CAM; any other value, such as 0 or 4, also
                // yields LIVE, so NONE is never returned.
                switch(type){
                case 1:
                    return ContentType.LIVE;
                case 2:
                    return ContentType.VOD;
                case 3:
                    return ContentType.CAM;
                default:
                    return ContentType.LIVE;
                    
                }

            }
        }
        
        public static string XXXID = "302";

        public bool Equals(Category other)
        {
            return id == other.id;
        }

        public override int GetHashCode()
        {
            return id.GetHashCode();
        }
    }
}
