/*
 * A view model class with just an empty constructor and no state or behavior.
 */
namespace RenbeRia.Silverlight.Play.TV.Views
{
    public class WatchedItemDetailsViewModel
    {
        public WatchedItemDetailsViewModel()
        {
        }
    }
}
