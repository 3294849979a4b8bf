/*
 * Creates a hyperlink to the given absolute address, targeting a new window, and runs its click
 * handling during construction.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RenbeRia.Silverlight.Play.Common.Utils
{
    public class MyHyperLink : HyperlinkButton
    {
        public MyHyperLink(string navigateUri)
           : base()
        {
            this.NavigateUri = new Uri(navigateUri);
            this.TargetName = "_blank";
            this.OnClick();
        }

    }
}
