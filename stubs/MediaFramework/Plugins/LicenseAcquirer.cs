// Stand-in for the Silverlight Media Framework (player): the licence acquirer of a media plugin,
// and the licence server it asks. It keeps the challenge data the program sets; the licence
// server's stand-in always refuses: no data, setting or user action gets a licence here.
namespace Microsoft.SilverlightMediaFramework.Plugins
{
    public class LicenseAcquirer
    {
        public string ChallengeCustomData { get; set; }

        // Asks the licence server for the stream's licence: refused.
        internal bool AcquireLicense()
        {
            return false;
        }
    }
}
