/*
 * Package model from JSON plus static helpers that map between package codes and PACKAGE_CATEGORY
 * tiers. The three TV tiers are ranked 1 to 3 in packagesMetrics; CompareTo and the included and
 * allowed code lists use those ranks, while TV_XXX_CODE stands outside the ranking and only covers
 * itself. Integer flags from the reply, isextra and isData, are exposed as bools that are true for
 * any positive value.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;

namespace RenbeRia.Silverlight.Play.Common.Models
{
    public class Package : IComparable<Package>
    {
        public string description { get; set; }

        public int id { get; set; }
        public int isextra { get; set; }

        public string name { get; set; }

        public string code { get; set; }
        public int version { get; set; }
        /// <summary>
        /// A null endDate is skipped when writing JSON, and a JSON null is skipped when reading,
        /// leaving the property null.
        /// </summary>
        [JsonProperty(NullValueHandling=NullValueHandling.Ignore)]
        public DateTime? endDate { get; set; }
        public int isData { get; set; }
        public int weight { get; set; }
        public int couponId { get; set; }
        public int packageactive { get; set; }
        public string price { get; set; }
        public bool IsExtra
        {
            get
            {
                return isextra > 0;
            }
        }

        /// <summary>
        /// True only when code equals TV_XXX_CODE.
        /// </summary>
        public bool isXXX
        {
            get
            {
                return GetPackageIdentifier() == PACKAGE_CATEGORY.XXX;
            }
        }
        

        public bool IsDate
        {
            get
            {
                return isData > 0;
            }
        }

        public const string BASIC_PACKAGE_CODE = "TV_303";

        public const string EXTENDED_PACKAGE_CODE = "TV_304";

        public const string FULL_PACKAGE_CODE = "TV_305";

        public const string PACKAGE_DATA = "TV_DATA";

        public const string TV_XXX_CODE = "TV_XXX";


        internal static Dictionary<string, int> packagesMetrics;

        /// <summary>
        /// Only the three TV tiers are ranked; TV_XXX_CODE and PACKAGE_DATA have no entry, so
        /// looking them up here throws KeyNotFoundException.
        /// </summary>
        static Package()
        {
            packagesMetrics = new Dictionary<string, int>()
            {
                { BASIC_PACKAGE_CODE, 1},
                { EXTENDED_PACKAGE_CODE, 2},
                { FULL_PACKAGE_CODE, 3}
            };

        }
        /// <summary>
        /// Orders by tier rank: basic against full gives 1 - 3 = -2. Both codes must be ranked
        /// tiers or the dictionary lookup throws.
        /// </summary>
        public int CompareTo(Package other)
        {
            return packagesMetrics[code] - packagesMetrics[other.code];
        }

        /// <summary>
        /// Returns the ranked codes whose rank is at least that of code: for TV_304 (rank 2) that
        /// is TV_304 and TV_305. TV_XXX_CODE returns a list holding only itself; any other unranked
        /// code throws KeyNotFoundException, and a null code throws on Equals.
        /// </summary>
        public static List<string> GetAllIncludedCodesForCode(string code) {
            if (code.Equals(Package.TV_XXX_CODE))
            {
                return new List<string>() { code };
            }

            return packagesMetrics.Where(item => item.Value >= packagesMetrics[code]).Select(item => item.Key).ToList();
        }

        /// <summary>
        /// Same as above with ranks at most that of code: TV_304 yields TV_303 and TV_304.
        /// </summary>
        public static List<string> GetAllAllowedCodesForCode(string code)
        {
            if (code.Equals(Package.TV_XXX_CODE))
            {
                return new List<string>() { code };
            }

            return packagesMetrics.Where(item => item.Value <= packagesMetrics[code]).Select(item => item.Key).ToList();
        }

        public PACKAGE_CATEGORY GetPackageIdentifier()
        {
            return GetPackageIdentifier(code);
        }

        /// <summary>
        /// Unknown codes fall through to NONE; a null string matches no case and also gives NONE.
        /// </summary>
        public static PACKAGE_CATEGORY GetPackageIdentifier(string pcode){
            switch (pcode)
            {
                case Package.BASIC_PACKAGE_CODE:
                    return PACKAGE_CATEGORY.BASIC;
                case Package.EXTENDED_PACKAGE_CODE:
                    return PACKAGE_CATEGORY.EXTENDED;
                case Package.FULL_PACKAGE_CODE:
                    return PACKAGE_CATEGORY.FULL;
                case Package.TV_XXX_CODE:
                    return PACKAGE_CATEGORY.XXX;
                case Package.PACKAGE_DATA:
                    return PACKAGE_CATEGORY.DATA;

            }

            return PACKAGE_CATEGORY.NONE;
        }

        /// <summary>
        /// Inverse of GetPackageIdentifier; NONE or any unlisted value throws.
        /// </summary>
        public static string GetPackageCode(PACKAGE_CATEGORY code)
        {
            switch (code)
            {
                case PACKAGE_CATEGORY.BASIC:
                    return Package.BASIC_PACKAGE_CODE;
                case PACKAGE_CATEGORY.EXTENDED:
                    return Package.EXTENDED_PACKAGE_CODE;
                case PACKAGE_CATEGORY.FULL:
                    return Package.FULL_PACKAGE_CODE;
                case PACKAGE_CATEGORY.XXX:
                    return Package.TV_XXX_CODE;
                case PACKAGE_CATEGORY.DATA:
                    return Package.PACKAGE_DATA;
                default:
                    throw new Exception("Wrong internal package code" + code);
            }
        }
    }
}
