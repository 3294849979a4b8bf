/*
 * Maps each of five package categories to the fixed, opaque brush used for that package's name
 * text and returns it on request. The table is built once in a static field, so every caller
 * shares the same brush instances.
 */
using System.Collections.Generic;
using System.Windows.Media;
using RenbeRia.Silverlight.Play.Common.Models;

namespace RenbeRia.Silverlight.Play.Common.BuyProcess.View
{
    public class PackageColors
    {
        public static readonly Dictionary<PACKAGE_CATEGORY, SolidColorBrush> PacketNameColors = new Dictionary<PACKAGE_CATEGORY, SolidColorBrush>
        {
            {PACKAGE_CATEGORY.BASIC, new SolidColorBrush(new System.Windows.Media.Color(){A=255, R=59, G=154, B=18})},
            {PACKAGE_CATEGORY.EXTENDED, new SolidColorBrush(new System.Windows.Media.Color(){A=255, R=0, G=153, B=203})},
            {PACKAGE_CATEGORY.FULL, new SolidColorBrush(new System.Windows.Media.Color(){A=255, R=89, G=57, B=138})},
            {PACKAGE_CATEGORY.XXX, new SolidColorBrush(new System.Windows.Media.Color(){A=255, R=0xD9, G=0x07, B=0x07})},
            {PACKAGE_CATEGORY.DATA, new SolidColorBrush(new System.Windows.Media.Color(){A=255, R=0x9D, G=0x8A, B=0xBB})}
        };

        /// <summary>
        /// A category that is missing from the table makes the indexer throw KeyNotFoundException
        /// rather than return null.
        /// </summary>
        public static SolidColorBrush GetPacketNameColor(PACKAGE_CATEGORY packageCategory)
        {

            return PacketNameColors[packageCategory];
        }

    }
}
