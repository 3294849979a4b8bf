namespace RenbeRia.Silverlight.Play.Common.Behaviors
{
    /// <summary>
    /// Base of the behaviours that show a region's views as dialogs; a subclass chooses the window.
    /// </summary>
    public abstract class DialogActivationBehavior
    {
        protected abstract IWindow CreateWindow();
    }
}
