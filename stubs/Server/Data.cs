// Stand-in for the remote TV service: its data (accounts, packages, categories, channels, schedule), read from
// the files in data/, and the shapes of its JSON answers. The answer classes carry exactly the keys that the
// client's model classes define as data; none named like the client's computed getters.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Unicode;

namespace TvServiceStandIn
{
    // ---- Data files ----

    public class AccountPackage
    {
        public string code { get; set; }
        public int weight { get; set; }
        public int isextra { get; set; }
        public int isData { get; set; }
        public DateTime? endDate { get; set; }
    }

    public class Account
    {
        public string login { get; set; }
        public string password { get; set; }
        public bool active { get; set; } = true;
        public List<AccountPackage> packages { get; set; } = new List<AccountPackage>();
    }

    public class CatalogPackage
    {
        public int id { get; set; }
        public string code { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public int isextra { get; set; }
        public int isData { get; set; }
        public int weight { get; set; }
        public int version { get; set; }
        public string price { get; set; }
    }

    public class ChannelItem
    {
        public int channelid { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public int isRecommended { get; set; }
        public int displayOrder { get; set; }
        public string logoLink { get; set; }
        public string grabLink { get; set; }
        public string streamXmlLink { get; set; }
        public int type { get; set; }
        public int hasBlackout { get; set; }
        public int isDemo { get; set; }
        public string package { get; set; }
        public List<int> categories { get; set; } = new List<int>();
    }

    public class ScheduleItem
    {
        public string title { get; set; }
        public int minutes { get; set; }
        public string genre { get; set; }
        public string shortDescription { get; set; }
        public string middleDescription { get; set; }
        public string longDescription { get; set; }
        public int ageRating { get; set; }
        public int productionYear { get; set; }
        public int blackout { get; set; }
    }

    public class ServiceData
    {
        public List<Account> Accounts;
        public List<CatalogPackage> Packages;
        public List<CategoryAnswer> Categories;
        public List<ChannelItem> Channels;
        public Dictionary<int, List<ScheduleItem>> Schedule;

        /// <summary>
        /// Reads the data files embedded in this assembly (stubs/Server/data/*.json). Each server gets its own copy.
        /// </summary>
        public static ServiceData Load()
        {
            var data = new ServiceData();
            data.Accounts = Read<List<Account>>("accounts.json");
            data.Packages = Read<List<CatalogPackage>>("packages.json");
            data.Categories = Read<List<CategoryAnswer>>("categories.json");
            data.Channels = Read<List<ChannelItem>>("channels.json");
            data.Schedule = Read<Dictionary<int, List<ScheduleItem>>>("schedule.json");
            return data;
        }

        private static T Read<T>(string file)
        {
            using (Stream stream = typeof(ServiceData).Assembly.GetManifestResourceStream("data/" + file))
            {
                if (stream == null)
                {
                    throw new FileNotFoundException("data file missing from the server assembly", file);
                }
                return JsonSerializer.Deserialize<T>(stream, Json.ReadOptions);
            }
        }
    }

    // ---- Answers (mirror the client's Response.cs and Models) ----

    public class PackageAnswer
    {
        public int id { get; set; }
        public string code { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public int isextra { get; set; }
        public int isData { get; set; }
        public int weight { get; set; }
        public int version { get; set; }
        public int couponId { get; set; }
        public int packageactive { get; set; }
        public string price { get; set; }

        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public DateTime? endDate { get; set; }
    }

    public class CategoryIdAnswer
    {
        public int id { get; set; }
    }

    public class WatchedItemAnswer
    {
        public int channelid { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public int isRecommended { get; set; }
        public int displayOrder { get; set; }
        public string logoLink { get; set; }
        public string grabLink { get; set; }
        public string streamXmlLink { get; set; }
        public int type { get; set; }
        public int hasBlackout { get; set; }
        public int isDemo { get; set; }
        public List<PackageAnswer> package { get; set; }
        public List<CategoryIdAnswer> categories { get; set; }
    }

    public class CategoryAnswer
    {
        public int id { get; set; }
        public string name { get; set; }
        public string iconLink { get; set; }
        public int type { get; set; }
    }

    public class EpgAnswer
    {
        public int channelId { get; set; }
        public string title { get; set; }
        public string startTime { get; set; }
        public string endTime { get; set; }
        public string shortDescription { get; set; }
        public string middleDescription { get; set; }
        public string longDescription { get; set; }
        public string content { get; set; }
        public string genre { get; set; }
        public int partNumber { get; set; }
        public string language { get; set; }
        public int ageRating { get; set; }
        public int productionYear { get; set; }
        public string imageUrl { get; set; }
        public int blackout { get; set; }
    }

    public class ErrorAnswer
    {
        public string error { get; set; }
    }

    public class LoginAnswer : ErrorAnswer
    {
        public string loginhash { get; set; }
        public string apiversion { get; set; }
        public List<PackageAnswer> packages { get; set; }
    }

    public class ChannelsAnswer : ErrorAnswer
    {
        public List<WatchedItemAnswer> channeldata { get; set; }
    }

    public class CategoriesAnswer : ErrorAnswer
    {
        public List<CategoryAnswer> categoriesdata { get; set; }
    }

    public class EpgListAnswer : ErrorAnswer
    {
        public List<EpgAnswer> epgdata { get; set; }
    }

    public class CustomerDataAnswer : ErrorAnswer
    {
        public string customerdata { get; set; }
    }

    public class PackagesAnswer : ErrorAnswer
    {
        public List<PackageAnswer> packagesdata { get; set; }
    }

    public class BlackoutAnswer : ErrorAnswer
    {
        public bool result { get; set; }
    }

    public class OperationKeyAnswer : ErrorAnswer
    {
        public string operationKey { get; set; }
    }

    public static class Json
    {
        public static readonly JsonSerializerOptions ReadOptions = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true
        };

        public static readonly JsonSerializerOptions WriteOptions = new JsonSerializerOptions
        {
            Encoder = JavaScriptEncoder.Create(UnicodeRanges.All)
        };

        public static string Write(object answer)
        {
            return JsonSerializer.Serialize(answer, answer.GetType(), WriteOptions);
        }
    }
}
