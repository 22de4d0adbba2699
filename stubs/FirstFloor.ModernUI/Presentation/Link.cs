// Stands in for FirstFloor.ModernUI.Presentation.Link: a named navigation target of a ModernWindow.
using System;
using System.ComponentModel;

namespace FirstFloor.ModernUI.Presentation
{
    /// <summary>
    /// Setters raise PropertyChanged even for an unchanged value; ModernUI's Link checks first.
    /// </summary>
    public class Link : INotifyPropertyChanged
    {
        private string displayName;
        private Uri source;

        public event PropertyChangedEventHandler PropertyChanged;

        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; OnPropertyChanged("DisplayName"); }
        }

        public Uri Source
        {
            get { return source; }
            set { source = value; OnPropertyChanged("Source"); }
        }

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
