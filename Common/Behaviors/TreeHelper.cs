/*
 * Supplies a popup-based window for dialog activation and a helper that walks up the element tree.
 * PopupDialogActivationBehavior hands out a PopupWrapper, which puts dialog content in a
 * ContentControl hosted by a Popup, sizes that container to its owner element and follows the
 * owner's SizeChanged until closed. TreeHelper.FindAncestor climbs from an element through
 * logical, then visual, parents until a predicate matches.
 */
namespace RenbeRia.Silverlight.Play.Common.Behaviors
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;

    using Caliburn.Micro;

    public class PopupDialogActivationBehavior : DialogActivationBehavior
    {
        protected override IWindow CreateWindow()
        {
            return new PopupWrapper();
        }
    }

    public class PopupWrapper : IWindow
    {
        private readonly Popup popUp;
        private readonly ContentControl container;
        private FrameworkElement owner;

        public PopupWrapper()
        {
            this.container = new ContentControl();
            this.popUp = new Popup();
            // The container is the popup's only child, and Content, Style and sizing all act on it
            // rather than on the popup.
            this.popUp.Child = this.container;
        }

        public event EventHandler Closed
        {
            add { this.popUp.Closed += value; }
            remove { this.popUp.Closed -= value; }
        }

        public object Content
        {
            get { return this.container.Content; }
            set
            {
                if (value != null)
                {
                    this.container.Content = value;
                }
                else
                {
                    // A null value clears the content and also removes the container from the
                    // popup, while a non-null value only replaces the content.
                    this.container.Content = null;
                    this.popUp.Child = null;
                }
            }
        }

        public object Owner
        {
            get { return this.owner; }
            set
            {
                // The previous owner's handler is removed first, so switching owners never leaves
                // the wrapper tracking two elements.
                if (this.owner != null)
                {
                    this.owner.SizeChanged -= this.OwnerSizeChanged;
                }
                this.owner = value as FrameworkElement;
                if (this.owner != null)
                {
                    // Uses the owner's current rendered size, so an owner laid out at 800 by 600
                    // gives an 800 by 600 container.
                    this.container.Width = this.owner.ActualWidth;
                    this.container.Height = this.owner.ActualHeight;
                    this.owner.SizeChanged += this.OwnerSizeChanged;
                }
            }
        }

        public Style Style
        {
            get { return this.container.Style; }
            set { this.container.Style = value; }
        }

        public void Show()
        {
            this.popUp.IsOpen = true;
        }

        public void Close()
        {
             this.popUp.IsOpen = false;
             // A closed wrapper no longer follows its owner's size.
             if (this.owner != null)
             {
                 this.owner.SizeChanged -= this.OwnerSizeChanged;
             }
        }

        private void OwnerSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this.container != null)
            {
                this.container.Width = this.owner.ActualWidth;
                this.container.Height = this.owner.ActualHeight;
            }
        }
    }

    /// <summary>
    /// Used to find a UIElement from a DependencyObject
    /// </summary>
    public static class TreeHelper
    {
        /// <summary>
        /// Find an Ancestor
        /// </summary>
        /// <param name="dependencyObject">DependencyObject's ancestor to search for</param>
        /// <param name="predicate">Predicate used to test match</param>
        /// <returns>A UIElement or null</returns>
        public static DependencyObject FindAncestor(DependencyObject dependencyObject, Func<DependencyObject, bool> predicate)
        {
            if (predicate == null)
                throw new ArgumentNullException("predicate");

            // The starting object is tested first, so an element that matches the predicate
            // returns itself.
            if (predicate(dependencyObject))
                return dependencyObject;

            FrameworkElement frameworkElement = (dependencyObject as FrameworkElement);
            DependencyObject parent = null;

            if (frameworkElement != null)
            {
                parent = frameworkElement.Parent;

                // The logical parent is preferred, and the visual parent is used only when the
                // logical one is null.
                if (parent == null)
                    parent = VisualTreeHelper.GetParent(frameworkElement);
            }

            if (parent != null)
            {
                // Each call climbs one level: for a TextBlock inside a Border inside a Grid with
                // predicate o => o is Grid, the calls test the TextBlock and the Border, then
                // return the Grid. A non-FrameworkElement or the top of the tree ends the search
                // with null.
                return FindAncestor(parent, predicate);
            }

            return null;
        }
    }
}
