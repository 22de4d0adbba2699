// Stands in for FirstFloor.ModernUI.Windows.Controls.ModernWindow: a window with title links, a link-group menu and a content frame.
using System;
using System.Windows;
using System.Windows.Input;
using FirstFloor.ModernUI.Presentation;
using FirstFloor.ModernUI.Windows.Navigation;

namespace FirstFloor.ModernUI.Windows.Controls
{
    /// <summary>
    /// Only GoToPage is bound in this stub; ModernUI's ModernWindow also handles BrowseBack,
    /// Refresh and the minimize, maximize, restore and close window commands.
    /// </summary>
    public class ModernWindow : Window
    {
        public static readonly DependencyProperty TitleLinksProperty = DependencyProperty.Register("TitleLinks", typeof(LinkCollection), typeof(ModernWindow));
        public static readonly DependencyProperty MenuLinkGroupsProperty = DependencyProperty.Register("MenuLinkGroups", typeof(LinkGroupCollection), typeof(ModernWindow));
        public static readonly DependencyProperty ContentSourceProperty = DependencyProperty.Register("ContentSource", typeof(Uri), typeof(ModernWindow));

        static ModernWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ModernWindow), new FrameworkPropertyMetadata(typeof(ModernWindow)));
        }

        public ModernWindow()
        {
            SetCurrentValue(TitleLinksProperty, new LinkCollection());
            SetCurrentValue(MenuLinkGroupsProperty, new LinkGroupCollection());
            CommandBindings.Add(new CommandBinding(NavigationCommands.GoToPage,
                (s, e) => ContentSource = NavigationHelper.ToUri(e.Parameter),
                (s, e) => e.CanExecute = NavigationHelper.ToUri(e.Parameter) != null));
        }

        public LinkCollection TitleLinks
        {
            get { return (LinkCollection)GetValue(TitleLinksProperty); }
            set { SetValue(TitleLinksProperty, value); }
        }

        public LinkGroupCollection MenuLinkGroups
        {
            get { return (LinkGroupCollection)GetValue(MenuLinkGroupsProperty); }
            set { SetValue(MenuLinkGroupsProperty, value); }
        }

        public Uri ContentSource
        {
            get { return (Uri)GetValue(ContentSourceProperty); }
            set { SetValue(ContentSourceProperty, value); }
        }
    }
}
