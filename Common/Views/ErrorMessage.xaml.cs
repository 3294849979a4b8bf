namespace RenbeRia.Silverlight.Play.Common.Views
{
    using System.Windows.Controls;
    using Microsoft.Practices.Prism.ViewModel;

    /// <summary>Child window that shows an error message.</summary>
    public partial class ErrorMessage : ChildWindow
    {
        /// <summary>Constructor</summary>
        public ErrorMessage()
        {
            InitializeComponent();
            // Each window gets its own view model as DataContext. Callers set the text through
            // ViewModel.Message.
            this.ViewModel = new ErrorMessageViewModel();
        }

        /// <summary>Access the ViewModel object, which is the DataContext of this view.</summary>
        public ErrorMessageViewModel ViewModel
        {
            // This is null if DataContext is later replaced by an object of another type.
            get { return this.DataContext as ErrorMessageViewModel; }
            set { this.DataContext = value; }
        }
    }

    /// <summary>
    /// ViewModel of the ErrorMessage view.
    /// </summary>
    public class ErrorMessageViewModel : NotificationObject
    {
        /// <summary>message</summary>
        private string _message;

        /// <summary>Error message text</summary>
        public string Message
        {
            get { return this._message; }

            set
            {
                this._message = value;
                // Change notification lets bound controls show a message that is set after the
                // window is created.
                this.RaisePropertyChanged(() => this.Message);
            }
        }
    }
}
