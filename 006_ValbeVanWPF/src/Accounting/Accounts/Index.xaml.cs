// ReSharper disable once CheckNamespace
namespace ValbeVan.WPF.Accounting.Accounts;

public partial class Index
{
    /// <summary>
    /// The view's Grid is empty, so it shows nothing of its own.
    /// </summary>
    public Index()
    {
        InitializeComponent();
    }
}
