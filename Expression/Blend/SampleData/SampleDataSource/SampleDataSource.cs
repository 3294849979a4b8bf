/*
 * Sample data for design tools. The constructor loads a XAML resource into the instance with
 * LoadComponent, which fills DisplayObjects and Property1. If the resource is missing or fails to
 * load, the instance keeps an empty collection and an empty string.
 */
namespace Expression.Blend.SampleData.SampleDataSource
{
    using System; 
    using System.ComponentModel; 
    using System.Windows.Media;
 
    public class SampleDataSource : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private DisplayObjects _DisplayObjects = new DisplayObjects();

        private string _Property1 = string.Empty;

        public SampleDataSource()
        {
            try
            {
                Uri resourceUri = new Uri("/RenbeRia.Silverlight.Play.Common;component/SampleData/SampleDataSource/SampleDataSource.xaml", UriKind.Relative);
                // LoadComponent runs only if the resource stream exists. Any other load error is
                // caught and ignored.
                if (System.Windows.Application.GetResourceStream(resourceUri) != null)
                    System.Windows.Application.LoadComponent(this, resourceUri);
            }
            catch (Exception)
            {
                // Loading sample data failed.
            }
        }

        /// <summary>
        /// DisplayObjects.
        /// </summary>
        public DisplayObjects DisplayObjects
        {
            // Read-only, so loaded XAML can only add items to this existing collection, not
            // replace it.
            get
            {
                return this._DisplayObjects;
            }            
        }

        /// <summary>
        /// Property1.
        /// </summary>
        public string Property1
        {
            get
            {
                return this._Property1;
            }
            set
            {
                // The event fires only on a real change. Assigning the same string again raises
                // nothing.
                if (this._Property1 != value)
                {
                    this._Property1 = value;
                    this.OnPropertyChanged("Property1");
                }
            }
        }
    }
    
    public class DisplayObjectsItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private ImageSource _SymbolImage;

        public ImageSource SymbolImage
        {
            get
            {
                return this._SymbolImage;
            }
            set
            {
                // Compares image references, so assigning the same instance again raises nothing.
                if (this._SymbolImage != value)
                {
                    this._SymbolImage = value;
                    this.OnPropertyChanged("SymbolImage");
                }
            }
        }
    }
    
    /// <summary>
    /// An empty subclass that gives the observable collection a named, non-generic type for XAML.
    /// </summary>
    public class DisplayObjects : System.Collections.ObjectModel.ObservableCollection<DisplayObjectsItem>
    { 
    }
}
