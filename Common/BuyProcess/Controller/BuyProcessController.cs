/*
 * Reacts to buy-related events from the event aggregator: each handler either navigates the
 * SecondaryRegion through the region manager or constructs a MyHyperLink with one of the
 * ValsaToData addresses. All three subscriptions are made in the constructor, so handling starts
 * as soon as the container builds the controller.
 */
using System;
using System.Text;

namespace RenbeRia.Silverlight.Play.Common.BuyProcess.Controller
{
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Logging;
    using Microsoft.Practices.Prism.Regions;
    using Unity;
    using RenbeRia.Silverlight.Play.Common.Events;
    using RenbeRia.Silverlight.Play.Common.Services;
    using RenbeRia.Silverlight.Play.Common.Utils;
    using RenbeRia.Silverlight.Play.Common.BuyProcess;
    using Microsoft.Practices.Prism;
    public class BuyProcessController : CommonServices
    {
        public BuyProcessController(IRegionManager regionManager, IUnityContainer container,
            DataService dataService, IEventAggregator eventAggregator,
            ILoginService loginService)
            : base(container, regionManager, dataService, eventAggregator, loginService)
        {
            // ThreadOption.UIThread makes each handler run on the UI thread, whatever thread
            // published the event, which the region navigation below relies on.
            this.EventAggregator.GetEvent<ExtendPackagePropositionEvent>().Subscribe(
                this.BuyProcessStarted, ThreadOption.UIThread);

            this.EventAggregator.GetEvent<UserWantToBuyPackageEvent>().Subscribe(
                this.ShowAllPackages, ThreadOption.UIThread);

            this.EventAggregator.GetEvent<ActivateSpecialCodeEvent>()
                .Subscribe(this.ActivateSpecialCode, ThreadOption.UIThread);
        }

        public void ActivateSpecialCode(object obj)
        {
            RegionManager.RequestNavigate("SecondaryRegion", 
                "PromotionCodeView");
        }

        public void ShowAllPackages(object obj)
        {
            // The event payload is ignored, and only the fixed ALL_PACKAGES address is used.
            new MyHyperLink(ValsaToData.ALL_PACKAGES);
        }

        public void BuyProcessStarted(DisplayObject displayObject)
        {   
            var sb = new StringBuilder();
            sb.Append("Z2Page");

            var query = new UriQuery();

            // A non-null object always returns inside the switch, either after building a
            // MyHyperLink for one of the four listed codes or doing nothing for any other code, so
            // only a null object reaches the navigation below.
            if (displayObject != null)
            {
                switch (displayObject.PacketCode)
                {
                    case "TV_303":
                        new MyHyperLink(ValsaToData.BASIC_ADR);
                        return;
                    case "TV_304":
                        new MyHyperLink(ValsaToData.EXTENDED_ADR);
                        return;
                    case "TV_305":
                        new MyHyperLink(ValsaToData.FULL_ADR);
                        return;
                    case "TV_XXX":
                        new MyHyperLink(ValsaToData.XXX_ADR);
                        return;
                    default:
                        return;
                }
            }

            // The query carries SelectedCode with an empty value and is appended to Z2Page, giving
            // a relative URI for the SecondaryRegion.
            query.Add("SelectedCode", string.Empty);
            sb.Append(query);
            var uri = new Uri(sb.ToString(), UriKind.Relative);
            RegionManager.RequestNavigate("SecondaryRegion", uri);
        }

        /// <summary>
        /// The menu's "Packets" calls this; it navigates the same region to "Pakiety".
        /// </summary>
        public void ShowPackagesList()
        {
            // Unlike BuyProcessStarted, no query string is appended here.
            var sb = new StringBuilder();
            sb.Append("Pakiety");
            var uri = new Uri(sb.ToString(), UriKind.Relative);
            RegionManager.RequestNavigate("SecondaryRegion", uri);
        }
    }
}
