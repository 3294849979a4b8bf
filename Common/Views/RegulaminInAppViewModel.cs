/*
 * Exposes one Exit command that passes SecondaryRegion to Utils.DeactivateView, the same call
 * CloseWindows makes for No.
 */
namespace RenbeRia.Silverlight.Play.Common.Views {
    using RenbeRia.Silverlight.Play.Common.Utils;
    using System.Windows.Input;
    using Microsoft.Practices.Prism.Commands;

    public class RegulaminInAppViewModel {
        public RegulaminInAppViewModel() {       
             this.Exit = new DelegateCommand(exit);
        }
        public ICommand Exit { get; set; }
        private void exit() {
            Common.Utils.Utils.DeactivateView("SecondaryRegion");
        }
    }
}
