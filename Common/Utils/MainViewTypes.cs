/*
 * Lists the main view kinds, with NONE for no view.
 */
namespace RenbeRia.Silverlight.Play.Common.Utils
{
    public enum MainViewTypes
    {
        LIVEVIEW,
        VODVIEW,
        CAMVIEW,
        EPGVIEW,
        FAVVIEW,
        SETTINGSVIEW,
        NONE
    }
}
