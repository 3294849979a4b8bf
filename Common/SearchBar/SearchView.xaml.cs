/*
 * Code-behind for the search box. An item chosen in the AutoCompleteBox, by mouse click or by
 * Enter, is passed to the view model's searchResultSelected, and then the box text is cleared. The
 * view model is injected through the Dependency property and stored as the DataContext.
 */
namespace RenbeRia.Silverlight.Play.Common.SearchBar
{
    using System;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Unity;

    using RenbeRia.Silverlight.Play.Common.Utils;

    public partial class SearchView : UserControl
    {
		public SearchView()
		{
			InitializeComponent();
            // The true argument delivers KeyDown even when the AutoCompleteBox has already marked
            // it handled, so Enter still reaches AutoComplete_KeyDown.
            AutoComplete.AddHandler(KeyDownEvent, new KeyEventHandler(AutoComplete_KeyDown), true);  
        }

        /// <summary>
        /// Set by a mouse press on an item. It lets selection changes from keyboard navigation pass
        /// without triggering a search result.
        /// </summary>
        private bool isClick = false;

        [Dependency]
        public SearchViewModel ViewModel
        {
            get
            {
                return DataContext as SearchViewModel;
            }

            set
            {
                DataContext = value;
            }
        }

        private void UserSelectedItem(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.isClick = true;
        }

        private void SelectionChangedInSearchBox(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0)
                return;
            // The flag is reset after use, so only the next selection change after a click counts.
            if (this.isClick)
            {
                var displayObj = e.AddedItems[0] as DisplayObject;
                this.ViewModel.searchResultSelected(displayObj);

                this.isClick = false;

                clearTextInControlAfterSelected(sender);
            }
        }

        private void AutoComplete_KeyDown(object sender, KeyEventArgs e)
        {            
            if (e.Key.Equals(Key.Enter))
            {
                Object selectedObject = (sender as AutoCompleteBox).SelectedItem;

                // Enter with nothing selected does nothing and leaves the text in place.
                if (selectedObject != null)
                {
                    this.ViewModel.searchResultSelected(selectedObject as DisplayObject);

                    clearTextInControlAfterSelected(sender);
                }
            }
        }

        private void clearTextInControlAfterSelected(object sender)
        {
            if (sender != null)
            {
                (sender as AutoCompleteBox).Text = "";
            }
        }
    }
}
