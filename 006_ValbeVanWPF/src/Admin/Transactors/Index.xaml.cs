/*
 * A user control with no logic of its own beyond loading its markup in the constructor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Common.Enums;

namespace ValbeVan.WPF.Admin.Transactors
{
    /// <summary>
    /// Interaction logic for Index.xaml
    /// </summary>
    public partial class Index : UserControl
    {
        public Index()
        {
            InitializeComponent();
        }
    }
}
