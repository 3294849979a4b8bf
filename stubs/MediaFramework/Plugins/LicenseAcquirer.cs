// Stand-in for the Silverlight Media Framework (player): the licence acquirer of a media plugin.
// It keeps the challenge data the program sets; nothing decodes or asks a licence server here.
namespace Microsoft.SilverlightMediaFramework.Plugins
{
    public class LicenseAcquirer
    {
        public string ChallengeCustomData { get; set; }
    }
}
