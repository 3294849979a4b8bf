/*
 * Turns JSON reply text into UserChannels, CategoriesResponse and AUTXMLData objects through
 * JsonConvert.DeserializeObject; each of those results exposes IsError, which reports a non-empty
 * error field.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenbeRia.Silverlight.Play.Common.Models
{
    internal static class Factory
    {
        internal static UserChannels createUserChannels(string content)
        {
            // JSON keys are matched to the model's members by name, so the channel list must
            // arrive under channeldata and failures under error.
            return JsonConvert.DeserializeObject<UserChannels>(content);
        }

        internal static CategoriesResponse createCategoriesResponse(string content)
        {
            return JsonConvert.DeserializeObject<CategoriesResponse>(content);
        }

        private static List<WatchedItem> CreateWatchedItem(string content)
        {
            return new List<WatchedItem>();
        }

        private static ContentType ConvertTypeIdToContentType(string id)
        {
            return ContentType.LIVE;
        }

        private static bool ConvertRecommendedIdToBool(string content)
        {
            return true;
        }

        internal static AUTXMLData createAUTXMLData(string content)
        {
            AUTXMLData data = JsonConvert.DeserializeObject<AUTXMLData>(content);
            return data;
        }
    }
}
