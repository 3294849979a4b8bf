/*
 * Wraps a DisplayObject so the favourites views can bind to it. Each property reads straight
 * through to the wrapped object. A PropertyChanged handler re-raises only the names in
 * allowedProperties, so bindings hear about image, title and id changes and nothing else.
 * Subclasses such as LiveDisplayObject attach a second handler with their own name list. Equality
 * and hashing use Id alone, so wrappers around different objects with the same Id count as one
 * item in collections and lookups.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using Microsoft.Practices.Prism.ViewModel;
using RenbeRia.Silverlight.Play.Common.Models;
using RenbeRia.Silverlight.Play.Common.Services;
using RenbeRia.Silverlight.Play.Common.Utils;
using System.Linq;


namespace RenbeRia.Silverlight.Play.Fav
{
    public class CommonDisplayObject : NotificationObject, IEquatable<CommonDisplayObject>
    {
        DisplayObject _displayObject;
        /// <summary>
        /// Names must match the property names raised by DisplayObject exactly; a renamed
        /// property stops updating the view silently.
        /// </summary>
        List<string> allowedProperties = new List<string>() {
            "SymbolImage",
            "Title",
            "Id",
            "MainContentIconImage",
            "IsDownloadingMainContentIconImage",
            "CategoriesImages",
            "ObjectIsInPackagesImage"
        };

        public CommonDisplayObject(DisplayObject displayObject)
        {
            _displayObject = displayObject;
            // Each wrapper adds its own handler, so a DisplayObject wrapped twice notifies both
            // wrappers.
            _displayObject.PropertyChanged += new PropertyChangedEventHandler(_displayObject_PropertyChanged);
        }

        void _displayObject_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // A name missing from the list is dropped here, e.g. a change to Categories raises
            // nothing on this wrapper.
            if (allowedProperties.Contains(args.PropertyName))
            {
                RaisePropertyChanged(args.PropertyName);
            }
        }
        /// <summary>
        /// Internal, so only code in this assembly, including the subclasses, reaches the wrapped
        /// object.
        /// </summary>
        internal DisplayObject DisplayObject
        {
            get { return _displayObject; }
        }
        /// <summary>
        /// Not in allowedProperties, so this wrapper never raises a change for it and a binding
        /// keeps the value it read when it bound.
        /// </summary>
        public IList<Category> Categories
        {
            get { return DisplayObject.Categories; }
        }
        public WriteableBitmap SymbolImage
        {
            get { return DisplayObject.SymbolImage; }
        }
        public string Id
        {
            get { return DisplayObject.Id; }
        }
        public string Title
        {
            get
            {
                return DisplayObject.Title;
            }
        }
        public WriteableBitmap MainContentIconImage
        {
            get
            {
                return DisplayObject.MainContentIconImage;
            }
        }
        public bool IsDownloadingMainContentIconImage
        {
            get { return DisplayObject.IsDownloadingMainContentIconImage; }
        }
        public ObservableCollection<WriteableBitmap> CategoriesImages
        {
            get { return DisplayObject.CategoriesImages; }
        }
        public List<BitmapImage> ObjectIsInPackagesImage
        {
            get { return DisplayObject.ObjectIsInPackagesImage; }
        }



        public bool Equals(CommonDisplayObject other)
        {
            if (other == null)
                return false;

            // Compares by Id only, e.g. wrappers whose objects both have Id "7" are equal even if
            // their titles differ.
            return other.Id.Equals(this.Id);

        }
        public override bool Equals(Object other)
        {
            return Equals(other as CommonDisplayObject);
        }

        public override int GetHashCode()
        {
            // Hashes Id alone to match Equals, so equal wrappers give equal hash codes.
            return Id.GetHashCode();
        }


    }
}
