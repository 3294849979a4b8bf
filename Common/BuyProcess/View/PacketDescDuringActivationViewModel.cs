/*
 * Holds the name, price text and name colour shown for a package during activation, all copied
 * once from the package in the constructor.
 */
using System;
using Microsoft.Practices.Prism.ViewModel;
using RenbeRia.Silverlight.Play.Common.Models;
using System.Windows.Media;

namespace RenbeRia.Silverlight.Play.Common.BuyProcess.View
{
    public class PacketDescDuringActivationViewModel : NotificationObject
    {

 


        public PacketDescDuringActivationViewModel(Package pakiet)
        {
            this.pakiet = pakiet;
            if (pakiet != null)
            {
                this.PacketName = pakiet.name;
                // Every dot in the price text becomes a comma, so "19.99" becomes "19,99".
                this.PacketPrice = pakiet.price.Replace(".", ",");
                // Throws if the category found for the code is absent from the PackageColors
                // table.
                this.PacketNameColor = PackageColors.GetPacketNameColor(Package.GetPackageIdentifier(pakiet.code));
            }
            else
                PacketNameColor = new SolidColorBrush(Colors.Transparent);
        }

        public string PacketName
        {
            get;
            set;
        }

        public string PacketPrice
        {
            get;
            set;

        }

        public SolidColorBrush PacketNameColor
        {
            get;
            set;

        }



        private Package pakiet;
    }
}
