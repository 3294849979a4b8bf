/*
 * Reacts to main content type changes by navigating Prism regions. When the EPG view is selected,
 * it shows TVChannelsView in WatchedItemsRegion and SGView in ContentRegion. Unlike
 * FilterController, it is built by Unity rather than exported through MEF. Like FilterController,
 * it subscribes in its constructor and handles the event on the UI thread.
 */
using System;
using System.ComponentModel.Composition;
using System.Net.Http;
using System.Windows;
using RenbeRia.Silverlight.Play.Common.Models;
using RenbeRia.Silverlight.Play.Common.Services;
using RenbeRia.Silverlight.Play.Common.Utils;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;
using RenbeRia.Silverlight.Play.Common.TVChannels.View;
using System.Reactive.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RenbeRia.Silverlight.Play.Common.Events;
using System.Linq.Expressions;
using Wintellect.Sterling;
using RenbeRia.Silverlight.Play.Common.Storage;


namespace RenbeRia.Silverlight.Play.Common.TVChannels.Controller
{
    public class MainController : CommonServices
    {
        public MainController(IRegionManager regionManager, IUnityContainer container, DataService dataService, IEventAggregator eventAggregator, ILoginService loginService)
            : base(container, regionManager, dataService, eventAggregator, loginService)
        {
            EventAggregator.GetEvent<MainContentTypeEvent>().Subscribe(ContentTypeChanged, ThreadOption.UIThread);
        }

        public void ContentTypeChanged(MainContentTypeEventIdentifier data)
        {
            if (data.View == MainViewTypes.EPGVIEW)
            {
                // The two navigations are requested one after the other. "TVChannelsView" is the
                // name that TVChannelModule registers this view under.
                RegionManager.RequestNavigate("WatchedItemsRegion", "TVChannelsView");
                RegionManager.RequestNavigate("ContentRegion", "SGView");
            }
        }
    }
}
