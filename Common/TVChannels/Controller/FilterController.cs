/*
 * Exported as one shared MEF part, this controller listens for main content type changes. When the
 * EPG view is chosen, it creates EPGCategoriesView and activates it in CommandRegion. It
 * subscribes only in its constructor, so it reacts only to events published after it has been
 * built.
 */
using Unity;
using Microsoft.Practices.Prism.Regions;
using RenbeRia.Silverlight.Play.Common.Services;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Events;
using RenbeRia.Silverlight.Play.Common.Utils;
using RenbeRia.Silverlight.Play.Common.Models;
using RenbeRia.Silverlight.Play.Common.Events;
using RenbeRia.Silverlight.Play.Common.TVChannels.View;

namespace RenbeRia.Silverlight.Play.Common.TVChannels.Controller
{
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class FilterController : CommonServices
    {
        #region Constructor

        [ImportingConstructor]
        public FilterController(IUnityContainer container, IRegionManager regionManager, IEventAggregator eventAggregator, DataService dataService,
                                ILoginService loginService)
            : base(container, regionManager, dataService, eventAggregator, loginService)
        {
            // ThreadOption.UIThread delivers the event on the UI thread, where the view is
            // created.
            EventAggregator.GetEvent<MainContentTypeEvent>().Subscribe(ContentTypeChanged, ThreadOption.UIThread);
        }

        #endregion

        #region Methods
        public void ContentTypeChanged(MainContentTypeEventIdentifier data)
        {
            // Any other view type is ignored.
            if (data.View == MainViewTypes.EPGVIEW)
            {
                Utils.Utils.CreateViewAndActivate<EPGCategoriesView>("EPGCategoriesView", "CommandRegion");
            }
        }
        #endregion
    }
}
