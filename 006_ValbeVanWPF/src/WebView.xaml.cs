/*
 * Shows App.WebViewLink in one of two controls. Links ending in .pdf or .html go to webBrowser and
 * all others to webView, and whichever control is not used is collapsed.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF
{
    /// <summary>
    /// Interaction logic for WebView.xaml
    /// </summary>
    public partial class WebView : UserControl
    {
        public WebView()
        {
            InitializeComponent();

            // The suffix check is case-sensitive, so a link ending in ".PDF" goes to webView.
            if (App.WebViewLink.EndsWith(".pdf") || App.WebViewLink.EndsWith(".html"))
            {
                webBrowser.Source = new Uri(App.WebViewLink);
                webView.Visibility = Visibility.Collapsed;
                webBrowser.Visibility = Visibility.Visible;
            }
            else
            {
                webView.Source = new Uri(App.WebViewLink);
                webBrowser.Visibility = Visibility.Collapsed;
                webView.Visibility = Visibility.Visible;
            }
        }
    }
}
