/*
 * Holds a hash string and a feedback string as one plain data record.
 */
namespace RenbeRia.Silverlight.Play.Common.Logging.Bugsense
{
    public class CustomData
    {
        public string hash { get; set; }
        public string feedback { get; set; }
    }
}
