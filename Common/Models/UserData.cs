/*
 * Stored user account record; each new instance gets a fresh random Guid as its Id, and the public
 * setter lets that value be overwritten after construction.
 */
using System;

namespace RenbeRia.Silverlight.Play.Common.Models
{
    public class UserData
    {
        public UserData()
        {
            this._id = Guid.NewGuid();
        }

        private Guid _id;
        public Guid Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Login { get; set; }
        public string Password { get; set; }
        public string System { get; set; }
        public bool isActive { get; set; }
        public DateTime EndData { get; set; }
        
    }
}
