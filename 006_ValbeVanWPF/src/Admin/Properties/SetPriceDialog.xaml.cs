/*
 * A modal dialog that edits per-room-type prices for one supplier. The constructor loads the
 * suppliers and preselects the model's agent when it is listed. It then builds a label and a price
 * box for each room type, filled from the model's price if it has one, or else from the room
 * type's own price. Submit checks that a supplier is chosen and that every price is numeric;
 * Pricing then reads the selection and the text boxes back into a new AgentPricingModel.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Admin.Properties
{
    using Hotel = ValbeVan.Repository.Hotel;
	public partial class SetPriceDialog : ModernDialog
	{
		private readonly Hotel _rep;
		private readonly AgentPricingModel _agentPricingModel;

		public SetPriceDialog(Hotel rep, AgentPricingModel agentPricingModel)
		{
			InitializeComponent();
			_rep = rep;
			_agentPricingModel = agentPricingModel;
			cmbSuppliers.ItemsSource = _rep.GetSuppliers();
			if (cmbSuppliers.Items.Count == 1)
				cmbSuppliers.SelectedIndex = 0;
			// With a null model, no supplier or price is preselected from it.
			if(_agentPricingModel != null)
                if((cmbSuppliers.ItemsSource as System.Collections.Generic.List<SupplierView>).Any(x=>x.SupplierId == _agentPricingModel.Agent.Id))
					cmbSuppliers.SelectedItem = (cmbSuppliers.ItemsSource as System.Collections.Generic.List<SupplierView>).First(x => x.SupplierId == _agentPricingModel.Agent.Id);

			foreach (var room in _rep.GetRoomTypes())
			{
				// Each row's Uid holds the room type Id, which Pricing converts back to an int.
				var wrp = new WrapPanel { Width = 500, Uid = room.Id.ToString() };
				wrp.Children.Add(new Label { Uid = room.Id.ToString(), Content = room.Description, Margin = new Thickness(0, 0, 0, 5), Width = 150 });
				var txt = new TextBox { Uid = room.Id.ToString(), Text = room.Price.ToString("N2"), Margin = new Thickness(0, 0, 0, 5), Width = 150 };
				if (_agentPricingModel != null)
					if (_agentPricingModel.Prices.Any(x => x.RoomTypeId == room.Id))
						txt.Text = _agentPricingModel.Prices.First(x => x.RoomTypeId == room.Id).Price.ToString("N2");
				wrp.Children.Add(txt);
				wrpRooms.Children.Add(wrp);
			}
			Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
			Buttons.First().Click += Submit_Click;
		}

		public AgentPricingModel Pricing
		{
			get
			{
				var output = new AgentPricingModel((SupplierView)cmbSuppliers.SelectedItem);
                foreach (WrapPanel itms in wrpRooms.Children)
                {
					// Children[1] is the price TextBox; Convert.ToDecimal throws on non-numeric
					// text, which Submit checks for before closing.
					output.Prices.Add(new RoomPricingModel(Convert.ToInt32(itms.Uid),Convert.ToDecimal(((TextBox)itms.Children[1]).Text)));
                }
				return output;
			}

		} 

		private void Submit_Click(object sender, RoutedEventArgs e)
		{
			try
			{
                if (cmbSuppliers.SelectedIndex < 0)
                    throw new InvalidOperationException("Please select a store from the list");
				// The first row with a non-numeric price stops the submit, and that row's label
				// content names the room type in the alert.
				foreach (WrapPanel itms in wrpRooms.Children)
					if (!App.IsNumeric(((TextBox)itms.Children[1]).Text))
						throw new InvalidOperationException(string.Format("Please enter a valid price for {0}", ((Label)itms.Children[0]).Content));
				DialogResult = true;
			}catch(Exception ex)
			{
				App.Alert(ex.Message);
			}
		}
	}
}
