/*
 * Groups five settable string properties, phone, appver, appname, osver and uid, into one plain
 * data record.
 */
namespace RenbeRia.Silverlight.Play.Common.Logging.Bugsense
{
    public class MyEnvironment
    {
        public string phone { get; set; }
        public string appver { get; set; }
        public string appname { get; set; }
        public string osver { get; set; }
        public string uid { get; set; }
    }
}
