/*
 * Id is copied from the static Key when an instance is built, so all instances start with the same
 * Id and later changes to Key reach only new ones.
 */
using System; 

namespace RenbeRia.Silverlight.Play.Common.Models
{
    public class UserDataCst
    {
        public static string Key = "1";
        private string _id = UserDataCst.Key;
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }
        public Guid EqId { get; set; }
    }
}
