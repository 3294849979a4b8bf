/*
 * Holds an email string and a description string as one plain data record.
 */
namespace RenbeRia.Silverlight.Play.Common.Logging.Bugsense
{
    public class Feedback
    {
        public string email { get; set; }
        public string description { get; set; }
    }
}
