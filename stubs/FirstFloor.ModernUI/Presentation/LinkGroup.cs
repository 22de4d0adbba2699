// Stands in for FirstFloor.ModernUI.Presentation.LinkGroup: a named group of links in a ModernWindow menu.
using System.ComponentModel;

namespace FirstFloor.ModernUI.Presentation
{
    public class LinkGroup : INotifyPropertyChanged
    {
        private string displayName;

        public event PropertyChangedEventHandler PropertyChanged;

        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DisplayName")); }
        }

        public LinkCollection Links { get; } = new LinkCollection();
    }
}
