// Stand-in for the remote TV service's content side: channel and category lists, the programme guide, blackout
// checks, per-package licence data (customerdata), the package list and the one-stream lock per account.
// An empty login hash is the anonymous caller; a non-empty hash that no sign-in issued answers USER_NOT_FOUND.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace TvServiceStandIn
{
    public sealed partial class TvServer
    {
        private const string TimeFormat = "yyyy-MM-ddTHH:mm:ss";

        /// <summary>Guide schedules repeat from this local moment on, so a programme's times depend only on the time of day.</summary>
        private static readonly DateTime ScheduleEpoch = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);

        /// <summary>Which hash holds the stream of each account (by login).</summary>
        private readonly Dictionary<string, string> streamLocks = new Dictionary<string, string>();

        /// <summary>Resolves the caller of a hash: the empty hash is anonymous; otherwise the session or an error.</summary>
        private string Caller(string hash, out Session session)
        {
            lock (sync)
            {
                session = FindSession(hash);
            }
            if (session == null && !string.IsNullOrEmpty(hash))
            {
                return "USER_NOT_FOUND";
            }
            return null;
        }

        /// <summary>E2, E3. Every channel (LIVE, VOD, CAM) for everyone; access is decided by the client from the packages.</summary>
        private ChannelsAnswer ChannelList(string hash)
        {
            Session session;
            string error = Caller(hash, out session);
            if (error != null)
            {
                return new ChannelsAnswer { error = error, channeldata = new List<WatchedItemAnswer>() };
            }
            var list = data.Channels.Select(c => new WatchedItemAnswer
            {
                channelid = c.channelid,
                name = c.name,
                description = c.description,
                isRecommended = c.isRecommended,
                displayOrder = c.displayOrder,
                logoLink = c.logoLink,
                grabLink = c.grabLink,
                streamXmlLink = c.streamXmlLink,
                type = c.type,
                hasBlackout = c.hasBlackout,
                isDemo = c.isDemo,
                package = new List<PackageAnswer> { CatalogAnswer(c.package) },
                categories = c.categories.Select(id => new CategoryIdAnswer { id = id }).ToList()
            }).ToList();
            return new ChannelsAnswer { error = null, channeldata = list };
        }

        /// <summary>E4, E5.</summary>
        private CategoriesAnswer CategoryList(string hash)
        {
            Session session;
            string error = Caller(hash, out session);
            if (error != null)
            {
                return new CategoriesAnswer { error = error, categoriesdata = new List<CategoryAnswer>() };
            }
            return new CategoriesAnswer { error = null, categoriesdata = data.Categories.ToList() };
        }

        /// <summary>E7. The anonymous guide has no window in its request: it covers one hour back to twelve hours ahead.</summary>
        private EpgListAnswer AnonymousGuide()
        {
            DateTime now = Clock();
            return new EpgListAnswer { error = null, epgdata = Guide(now.AddHours(-1), now.AddHours(12)) };
        }

        /// <summary>E6. The window comes as local times "yyyy-MM-dd HH:mm:ss".</summary>
        private EpgListAnswer GuideForTimestamps(string hash, string start, string end)
        {
            Session session;
            string error = Caller(hash, out session);
            if (error != null)
            {
                return new EpgListAnswer { error = error, epgdata = new List<EpgAnswer>() };
            }
            string[] formats = { "yyyy-MM-dd HH:mm:ss", TimeFormat };
            DateTime from;
            DateTime to;
            if (!DateTime.TryParseExact(start, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out from)
                || !DateTime.TryParseExact(end, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out to))
            {
                return new EpgListAnswer { error = "INPUT_PARAMS_ERROR", epgdata = new List<EpgAnswer>() };
            }
            return GuideWindow(from, to);
        }

        /// <summary>
        /// E8 (the programme guide asks for its days). The dates are culture-formatted short dates, which
        /// may themselves contain "/", so everything between "startDate" and "endDate" is one date.
        /// </summary>
        private EpgListAnswer GuideForDates(string hash, string[] segments)
        {
            Session session;
            string error = Caller(hash, out session);
            if (error != null)
            {
                return new EpgListAnswer { error = error, epgdata = new List<EpgAnswer>() };
            }
            int startAt = Array.FindIndex(segments, s => s.Equals("startDate", StringComparison.OrdinalIgnoreCase));
            int endAt = Array.FindIndex(segments, s => s.Equals("endDate", StringComparison.OrdinalIgnoreCase));
            DateTime from;
            DateTime to;
            if (startAt < 0 || endAt <= startAt
                || !ParseShortDate(string.Join("/", segments, startAt + 1, endAt - startAt - 1), out from)
                || !ParseShortDate(string.Join("/", segments.Skip(endAt + 1).Where(s => s.Length > 0)), out to))
            {
                return new EpgListAnswer { error = "INPUT_PARAMS_ERROR", epgdata = new List<EpgAnswer>() };
            }
            return GuideWindow(from.Date, to.Date.AddDays(1));
        }

        private static bool ParseShortDate(string text, out DateTime date)
        {
            foreach (CultureInfo culture in new[] { CultureInfo.CurrentCulture, CultureInfo.InvariantCulture, CultureInfo.GetCultureInfo("pl-PL") })
            {
                if (DateTime.TryParse(text, culture, DateTimeStyles.None, out date))
                {
                    return true;
                }
            }
            date = DateTime.MinValue;
            return false;
        }

        private EpgListAnswer GuideWindow(DateTime from, DateTime to)
        {
            if (to <= from || to - from > TimeSpan.FromDays(7))
            {
                return new EpgListAnswer { error = "INPUT_PARAMS_ERROR", epgdata = new List<EpgAnswer>() };
            }
            return new EpgListAnswer { error = null, epgdata = Guide(from, to) };
        }

        /// <summary>
        /// Every guide entry that overlaps [from, to), per channel in channel order. Each channel's schedule in
        /// data/schedule.json is a cycle of programmes repeated without a gap from ScheduleEpoch on, so at any
        /// moment one programme of each scheduled channel is on air.
        /// </summary>
        private List<EpgAnswer> Guide(DateTime from, DateTime to)
        {
            var result = new List<EpgAnswer>();
            foreach (ChannelItem channel in data.Channels)
            {
                List<ScheduleItem> cycle;
                if (!data.Schedule.TryGetValue(channel.channelid, out cycle))
                {
                    continue;
                }
                cycle = cycle.Where(item => item.minutes > 0).ToList();
                int cycleMinutes = cycle.Sum(item => item.minutes);
                if (cycleMinutes == 0)
                {
                    continue;
                }
                long cycles = (long)Math.Floor((from - ScheduleEpoch).TotalMinutes / cycleMinutes);
                DateTime start = ScheduleEpoch.AddMinutes(cycles * cycleMinutes);
                int part = 0;
                while (start < to)
                {
                    ScheduleItem item = cycle[part % cycle.Count];
                    DateTime end = start.AddMinutes(item.minutes);
                    if (end > from)
                    {
                        result.Add(new EpgAnswer
                        {
                            channelId = channel.channelid,
                            title = item.title,
                            startTime = start.ToString(TimeFormat, CultureInfo.InvariantCulture),
                            endTime = end.ToString(TimeFormat, CultureInfo.InvariantCulture),
                            shortDescription = item.shortDescription ?? "",
                            middleDescription = item.middleDescription ?? item.shortDescription ?? "",
                            longDescription = item.longDescription ?? "",
                            content = "",
                            genre = item.genre ?? "",
                            partNumber = 0,
                            language = "pl",
                            ageRating = item.ageRating,
                            productionYear = item.productionYear,
                            imageUrl = "",
                            blackout = item.blackout
                        });
                    }
                    start = end;
                    part++;
                }
            }
            return result;
        }

        /// <summary>
        /// E14. Blackout rule: a channel with hasBlackout > 0 is blacked out while its programme on air now (by the
        /// server's Clock) has "blackout": 1 in data/schedule.json; with the shipped data, channel 2 in every even
        /// local hour (00-01, 02-03, ...) and channel 3 always. Other channels are never blacked out. Blackout is the
        /// same for every caller; the anonymous caller may ask.
        /// </summary>
        private BlackoutAnswer CheckBlackout(string hash, string channelId)
        {
            Session session;
            string error = Caller(hash, out session);
            if (error != null)
            {
                return new BlackoutAnswer { error = error };
            }
            int id;
            ChannelItem channel = int.TryParse(channelId, out id) ? data.Channels.FirstOrDefault(c => c.channelid == id) : null;
            if (channel == null)
            {
                return new BlackoutAnswer { error = "INPUT_PARAMS_ERROR" };
            }
            DateTime now = Clock();
            string nowText = now.ToString(TimeFormat, CultureInfo.InvariantCulture);
            EpgAnswer onAir = Guide(now, now.AddSeconds(1)).FirstOrDefault(e => e.channelId == id
                && string.CompareOrdinal(e.startTime, nowText) <= 0 && string.CompareOrdinal(nowText, e.endTime) < 0);
            bool blackedOut = channel.hasBlackout > 0 && onAir != null && onAir.blackout > 0;
            return new BlackoutAnswer { error = null, result = blackedOut };
        }

        /// <summary>
        /// E9. Licence challenge data for a package the account may stream; PACKAGE_NOT_FOUND for any other code.
        /// </summary>
        private CustomerDataAnswer LicenceData(string hash, string package)
        {
            Session session;
            string error = Caller(hash, out session);
            if (session == null)
            {
                return new CustomerDataAnswer { error = error ?? "USER_NOT_FOUND" };
            }
            List<string> codes = StreamCodes(session.Account);
            if (!codes.Contains(package))
            {
                return new CustomerDataAnswer { error = "PACKAGE_NOT_FOUND" };
            }
            string text = "licence;account=" + session.Account.login + ";packages=" + package + ";session=" + hash;
            return new CustomerDataAnswer { error = null, customerdata = Convert.ToBase64String(Encoding.UTF8.GetBytes(text)) };
        }

        /// <summary>E13. The catalogue of the five packages; for a signed-in caller the owned ones are marked active.</summary>
        private PackagesAnswer AvailablePackages(string hash)
        {
            Session session;
            string error = Caller(hash, out session);
            if (error != null)
            {
                return new PackagesAnswer { error = error, packagesdata = null };
            }
            var list = new List<PackageAnswer>();
            foreach (CatalogPackage package in data.Packages)
            {
                PackageAnswer answer = CatalogAnswer(package.code);
                if (session != null && session.Account.packages.Any(p => p.code == package.code))
                {
                    answer.packageactive = 1;
                }
                list.Add(answer);
            }
            return new PackagesAnswer { error = null, packagesdata = list };
        }

        /// <summary>
        /// E15/E16. One stream per account: the first hash to lock holds it until it unlocks (or the device is
        /// removed); unlocking releases it if this hash holds it (or nobody does).
        /// </summary>
        private ErrorAnswer SetStreamLock(string hash, bool locked)
        {
            lock (sync)
            {
                Session session = FindSession(hash);
                if (session == null)
                {
                    return new ErrorAnswer { error = "USER_NOT_FOUND" };
                }
                string holder;
                if (streamLocks.TryGetValue(session.Account.login, out holder) && holder != hash)
                {
                    return new ErrorAnswer { error = "STREAM_LOCKED_BY_DIFFERENT_DEVICE" };
                }
                if (locked)
                {
                    streamLocks[session.Account.login] = hash;
                }
                else
                {
                    streamLocks.Remove(session.Account.login);
                }
                return new ErrorAnswer { error = null };
            }
        }
    }
}
