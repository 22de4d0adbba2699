// Stands in for FirstFloor.ModernUI.Windows: loads the content a ModernFrame navigates to.
using System;
using System.Windows;

namespace FirstFloor.ModernUI.Windows
{
    internal static class DefaultContentLoader
    {
        public static object LoadContent(Uri uri)
        {
            return Application.LoadComponent(uri);
        }
    }
}
