/*
 * Wraps a single CustomData instance, exposed as custom_data, in a plain data record.
 */
namespace RenbeRia.Silverlight.Play.Common.Logging.Bugsense
{
    public class Request
    {
        public CustomData custom_data { get; set; }
    }
}
