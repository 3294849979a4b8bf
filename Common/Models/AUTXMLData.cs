/*
 * JSON reply carrying customer data; any non-empty error string marks it as failed.
 */
namespace RenbeRia.Silverlight.Play.Common.Models
{
    public class AUTXMLData
    {
        public string error;
        public string customerdata { get; set; }

        public bool IsError()
        {
            return !string.IsNullOrEmpty(error);
        }
    }
}
