/*
 * Extends the common wrapper with progress, demo and actual-title values, read through to the
 * wrapped DisplayObject, and re-raises changes to those three names.
 */
using System.Collections.Generic;
using RenbeRia.Silverlight.Play.Common.Models;
using RenbeRia.Silverlight.Play.Common.Utils;
using System.ComponentModel;

namespace RenbeRia.Silverlight.Play.Fav
{
    public class LiveDisplayObject : CommonDisplayObject
    {
        /// <summary>
        /// Private to this class and separate from the base list of the same name, so the base
        /// handler never forwards these names.
        /// </summary>
        List<string> allowedProperties = new List<string>() {
            "Progress",
            "IsDemo",
            "ActualTitle"
        };
        public LiveDisplayObject(DisplayObject displayObject):base(displayObject)
        {
            // Runs beside the base handler; each forwards only the names in its own list, e.g.
            // Title through the base handler and Progress through this one.
            DisplayObject.PropertyChanged += new PropertyChangedEventHandler(DisplayObject_PropertyChanged);
        }
        void DisplayObject_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {

            if (allowedProperties.Contains(args.PropertyName))
            {
                RaisePropertyChanged(args.PropertyName);
            }

        }
        public byte Progress
        {
            get { return DisplayObject.Progress; }
        }
        public bool IsDemo
        {
            get { return DisplayObject.IsDemo; }
        }
        public string ActualTitle
        {
            get { return DisplayObject.ActualTitle; }
        }

    }
}
