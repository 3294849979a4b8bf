/*
 * Defines an attached boolean property, SetBorderStyle, that XAML or code can set on any
 * DependencyObject through the static SetSetBorderStyle and GetSetBorderStyle accessors, both of
 * which reject a null owner.
 */
namespace RenbeRia.Silverlight.Play.Common.Behaviors
{
    using System.Windows;
    using System;

        public static class ShowBorderAfterClick
        {
            /// <summary>
            /// XAML finds the attached property by the Get/Set prefix plus the registered name, so
            /// renaming one without the other breaks its use in markup.
            /// </summary>
            public static readonly DependencyProperty SetBorderStyleProperty = DependencyProperty.RegisterAttached
                ("SetBorderStyle", typeof(bool), typeof(ShowBorderAfterClick),
                new PropertyMetadata(SetBorderStylePropertyChanged));

            private static void SetBorderStylePropertyChanged(DependencyObject d,
                DependencyPropertyChangedEventArgs e)
            {
                
            }


            public static void SetSetBorderStyle(DependencyObject owner, bool value)
            {
                if (owner == null)
                    throw new ArgumentNullException("owner");

                owner.SetValue(SetBorderStyleProperty, value);
            }

            public static bool GetSetBorderStyle(DependencyObject owner)
            {
                if (owner == null)
                    throw new ArgumentNullException("owner");

                return (bool)owner.GetValue(SetBorderStyleProperty);
            }
        }
}
