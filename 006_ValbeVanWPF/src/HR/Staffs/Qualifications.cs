using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Repository;

namespace ValbeVan.WPF.HR.Staffs
{
    public partial class Qualifications
    {
        protected List<Qualification> Models
        {
            // Clearing the source first forces a full rebind of the new list.
            set { lst.ItemsSource = null; lst.ItemsSource = value; System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh(); }
        }
        public Qualifications()
        {
            InitializeComponent();
        }

        void This_Loaded(object sender, RoutedEventArgs e)
        {
            // A new repository is created on each load. The list refreshes every time the control
            // is loaded.
            var rep = new ValbeVan.Repository.Staffs();
            this.Models = rep.GetQualifications();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {

        }

        private void lmEdit_Click(object sender, RoutedEventArgs e)
        {

        }

        private void lmDelete_Click(object sender, RoutedEventArgs e)
        {

        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            lst.Height = ActualHeight - 100;
        }
    }
}
