using System;
using System.Windows;
using System.Windows.Controls;

namespace FlashAnzanKyogi
{
    /// <summary>
    /// Shows one view at a time in the ContentControl it was given. A window gets its navigator
    /// by setting the attached Target property to that ContentControl, as FlashWindow.xaml does.
    /// </summary>
    public class NavigationServiceEx
    {
        public static readonly DependencyProperty TargetProperty = DependencyProperty.RegisterAttached(
            "Target", typeof(ContentControl), typeof(NavigationServiceEx));

        private readonly ContentControl target;

        public NavigationServiceEx(ContentControl target)
        {
            this.target = target;
        }

        public static ContentControl GetTarget(DependencyObject element)
        {
            return (ContentControl)element.GetValue(TargetProperty);
        }

        public static void SetTarget(DependencyObject element, ContentControl value)
        {
            element.SetValue(TargetProperty, value);
        }

        public static NavigationServiceEx GetNavigator(DependencyObject element)
        {
            return new NavigationServiceEx(GetTarget(element));
        }

        /// <summary>
        /// Replaces the view shown before, which is left without a parent.
        /// </summary>
        public bool Navigate(FrameworkElement view)
        {
            target.Content = view;
            return true;
        }

        public bool Navigate(Type viewType)
        {
            if (viewType == null)
            {
                return false;
            }
            return Navigate((FrameworkElement)Activator.CreateInstance(viewType));
        }
    }
}
