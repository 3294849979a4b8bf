namespace RenbeRia.Silverlight.Play.Common
{
    /// <summary>
    /// Names of the query parameters a navigation to the player carries.
    /// </summary>
    public class QueryParameterName
    {
        public const string manifestKeyUrl = "manifestKeyUrl";

        public const string watchedItemId = "watchedItemId";

        public const string setFullScreen = "setFullScreen";

        public const string context = "context";
    }

    /// <summary>
    /// Values of the context query parameter: where the navigation started.
    /// </summary>
    public class QueryParameterValue
    {
        public const string mainPage = "mainPage";
    }
}
