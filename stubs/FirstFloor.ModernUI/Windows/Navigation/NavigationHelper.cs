// Stands in for FirstFloor.ModernUI.Windows.Navigation: turns a GoToPage command parameter into a Uri.
using System;

namespace FirstFloor.ModernUI.Windows.Navigation
{
    internal static class NavigationHelper
    {
        public static Uri ToUri(object value)
        {
            var uri = value as Uri;
            if (uri != null) return uri;
            var text = value as string;
            return string.IsNullOrEmpty(text) ? null : new Uri(text, UriKind.RelativeOrAbsolute);
        }
    }
}
