// Stands in for FirstFloor.ModernUI.Presentation.LinkCollection and LinkGroupCollection.
using System.Collections.ObjectModel;

namespace FirstFloor.ModernUI.Presentation
{
    public class LinkCollection : ObservableCollection<Link>
    {
    }

    public class LinkGroupCollection : ObservableCollection<LinkGroup>
    {
    }
}
