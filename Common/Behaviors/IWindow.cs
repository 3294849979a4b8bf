/*
 * Abstracts a window that shows content with an owner and a style, and raises Closed.
 */
using System;
using System.Windows;

namespace RenbeRia.Silverlight.Play.Common.Behaviors
{
    public interface IWindow
    {
        event EventHandler Closed;
        object Content { get; set; }
        object Owner { get; set; }
        Style Style { get; set; }
        void Show();
        void Close();
    }
}
