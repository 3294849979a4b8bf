/*
 * Holds a schedule item control that treats its DataContext as its view model, and a plain item
 * type that turns an EpgEntry's fields into display strings and carries a settable size.
 */
using System.Windows;
using System.Windows.Controls;
using RenbeRia.Silverlight.Play.Common.Models;

namespace RenbeRia.Silverlight.Play.Common.TVChannels.View
{
    public partial class EpgItemView : UserControl
    {
        public EpgItemView()
        {
            InitializeComponent();

            // The refresh waits for Loaded, so an EpgItemViewModel must be set or inherited as
            // DataContext before the control enters the visual tree.
            this.Loaded += EpgItemView_Loaded;
        }

        void EpgItemView_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel.refreshData();
        }

        /// <summary>
        /// The view model is whatever DataContext holds; a DataContext of any other type reads as
        /// null.
        /// </summary>
        public EpgItemViewModel ViewModel { get { return DataContext as EpgItemViewModel; } set { DataContext = value; } }
    }


    /// <summary>
    /// Each string property reads through Epg, so Epg must be set before a binding reads them.
    /// </summary>
    public class EpgElem
    {
        public EpgEntry Epg
        {
            get;
            set;

        }

        public string Title
        {
            get
            {
                return Epg.Title;
            }
        }

        public string ElapsedTime
        {
            get
            {
                // If BeginShortTime is "20:00" and EndShortTime is "21:30", this gives "20:00 -
                // 21:30".
                return Epg.BeginShortTime + " - " + Epg.EndShortTime;
            }
        }

        public string Date
        {
            get
            {
                return Epg.StartTime.ToShortDateString();
            }
        }


        public string Description
        {
            get
            {
                return Epg.Description;
            }
        }

        /// <summary>
        /// Width and Height are stored values and are not derived from Epg.
        /// </summary>
        public double Width
        {
            get;
            set;
        }

        public double Height
        {
            get;
            set;
        }
    }

}
