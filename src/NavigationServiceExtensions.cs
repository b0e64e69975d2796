/*
 * Both overloads get the navigator for the element from NavigationServiceEx.GetNavigator, pass it
 * the target view or view type, and return its bool result.
 */
using System;
using System.Windows;

namespace FlashAnzanKyogi
{
    public static class NavigationServiceExtensions
    {
        public static bool Navigate(this FrameworkElement element, FrameworkElement view)
        {
            return NavigationServiceEx.GetNavigator(element).Navigate(view);
        }

        public static bool Navigate(this FrameworkElement element, Type viewType)
        {
            return NavigationServiceEx.GetNavigator(element).Navigate(viewType);
        }
    }
}
