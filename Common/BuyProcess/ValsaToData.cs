/*
 * Holds the outside addresses used by the buy process, each built in the static constructor by
 * appending a path and fragment to AP_SERVER.
 */
namespace RenbeRia.Silverlight.Play.Common.BuyProcess
{
    public class ValsaToData
    {
        public static string AP_SERVER;

        public static string BASIC_ADR;

        public static string EXTENDED_ADR;

        public static string FULL_ADR;

        public static string XXX_ADR;

        public static string ALL_PACKAGES;

        /// <summary>
        /// The fields are public and not readonly, so code can overwrite them after this runs.
        /// </summary>
        static ValsaToData()
        {
            AP_SERVER = "http://www.tvpackages.example";
            BASIC_ADR = AP_SERVER + "/aktywuj-pakiet#pakiet-podstawowy";
            EXTENDED_ADR = AP_SERVER + "/aktywuj-pakiet#pakiet-optymalny";
            FULL_ADR = AP_SERVER + "/aktywuj-pakiet#pakiet-namaxa";
            XXX_ADR = AP_SERVER + "/aktywuj-pakiet#pakiet-erotyczny";

            ALL_PACKAGES = AP_SERVER + "/";
        }
    }
}
