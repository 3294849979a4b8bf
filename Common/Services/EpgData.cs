/*
 * Carries one programme-guide record with times kept as text and codes kept as integers, using
 * lowercase member names; isBlackout turns the integer blackout field into a flag.
 */
namespace RenbeRia.Silverlight.Play.Common.Services {
    public class EpgData {
        public string content { get; set; }
        public int channelId { get; set; }
        public string shortDescription { get; set; }
        public string middleDescription { get; set; }
        public string longDescription { get; set; }
        public string title { get; set; }
        public string startTime { get; set; }
        public string endTime { get; set; }
        public string genre { get; set; }
        public int partNumber { get; set; }
        public string language { get; set; }
        public int ageRating { get; set; }
        public int productionYear { get; set; }

        public string imageUrl { get; set; }
        public int blackout { get; set; }

        public bool isBlackout {
            // Any positive blackout value counts as blacked out; zero or a negative value does
            // not.
            get { return this.blackout > 0; }
        }
    }
}
