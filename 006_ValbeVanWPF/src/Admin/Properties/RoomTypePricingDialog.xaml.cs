/*
 * A modal dialog that edits price-profile rows for a room type, kept in _roomPrices. SetView
 * rebuilds one row of controls per item and stores the item's 1-based Id in each control's Uid so
 * the handlers can find it. Choosing a profile locks that row and removes the profile from the
 * choices of unselected rows. Typing a numeric price updates the item, and add and remove change
 * the list and rebuild. Submit turns the rows that have a profile into RoomTypeProfilePrice
 * objects exposed through Prices.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ValbeVan.WPF.Admin.Properties
{
    using Hotel = ValbeVan.Repository.Hotel;
	public partial class RoomTypePricingDialog : ModernDialog
	{
		private readonly Hotel _rep;
		private readonly List<ListItem> _items;
		private List<RoomTypePriceModel> _roomPrices;
		private List<ComboBox> _cmbs = new List<ComboBox>();
		private List<RoomTypeProfilePrice> _prices;
		public List<RoomTypeProfilePrice> Prices => _prices;

		public RoomTypePricingDialog(Hotel rep, List<RoomTypeProfilePrice> prices)
		{
			InitializeComponent();
			_rep = rep;
			_items = _rep.GetPriceProfilesAsListItem();
			_roomPrices = new List<RoomTypePriceModel>();
			_prices = new List<RoomTypeProfilePrice>();
			// With no incoming prices, Prices stays an empty list and SetView adds one blank row.
			if (prices.Any())
			{
				_prices = prices;
				_roomPrices.AddRange(prices.Select(x => new RoomTypePriceModel
				{
					Id = x.Id,
					ProfileId = x.ProfileId,
					RoomTypeId = x.RoomTypeId,
					Description =x.Description,
					Price = x.Price
				}));
			}
			SetView();
			Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
			Buttons.First().Click += Submit_Click;
		}

		private void SetView()
		{
			// An empty list gets one blank row, so the panel shows at least one row and therefore
			// the + button.
			if (_roomPrices?.Count() <= 0) _roomPrices.Add(new RoomTypePriceModel());
			wrpItems.Children.Clear();
			_cmbs = new List<ComboBox>();
			var idx = 1; WrapPanel wrp = null;
			foreach(var itm in _roomPrices)
			{
				// Ids are renumbered 1..n on every rebuild, so after a removal the Uids again
				// match positions; for example, removing row 2 of 3 turns the old row 3 into Id 2.
				itm.Id = idx;
				wrp = new WrapPanel { Uid = idx.ToString(), Margin = new Thickness(0, 0, 0, 5) };
				var cmb = new ComboBox { Uid = idx.ToString(), Padding = new Thickness(5), Width = 275 };
				// A row that already has a profile shows only that profile and gets no selection
				// handler, so it cannot be changed; blank rows list only profiles not yet used.
				if (itm.ProfileId > 0)
				{
					cmb.ItemsSource = new[] { _items.First(x => x.Id == itm.ProfileId) }.ToList();
					cmb.SelectedIndex = 0;
				}
				else
				{
					cmb.ItemsSource = GetItems();
					cmb.SelectionChanged += cmb_SelectionChanged;
				}
				wrp.Children.Add(cmb);
				_cmbs.Add(cmb);
				var txt = new TextBox { Uid = idx.ToString(), Margin = new Thickness(2, 0, 2, 0), Width = 105, Text = itm.Price.ToString("N2") };
				txt.KeyUp += SetPrice;
				wrp.Children.Add(txt);
				var remove = new Button { Uid = idx.ToString(), Content = "X", Style = App.DangerButtonStyle };
				remove.Click += RemoveItem;
				wrp.Children.Add(remove);
				wrpItems.Children.Add(wrp);
				idx++;
			}
			if (wrp != null)
			{
				var add = new Button { Content = "+", Margin = new Thickness(2, 0, 0, 0) };
				add.Click += AddItem;
				wrp.Children.Add(add);
			}
		}

		private void SetPrice(object sender, KeyEventArgs e)
		{
			try
			{
				var txt = (TextBox)sender;
				// Non-numeric text is ignored, so the item keeps its last valid price.
				if (App.IsNumeric(txt.Text))
				{
					var itm = _roomPrices.First(x => x.Id == int.Parse(txt.Uid));
					itm.Price = decimal.Parse(txt.Text);
				}
			}catch(Exception ex)
			{
				App.Alert(ex.Message);
			}
		}

		private void cmb_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				var cmb = (ComboBox)sender;
				if (cmb.SelectedIndex >= 0)
				{
					var rowId = int.Parse(cmb.Uid);
					var profile = (ListItem)cmb.SelectedItem;
					// A profile already used by another row is rejected; resetting SelectedIndex
					// to -1 raises SelectionChanged again, which does nothing because the index is
					// negative.
					if(_roomPrices.Any(x=>x.ProfileId == profile.Id))
					{
						cmb.SelectedIndex = -1;
						throw new InvalidOperationException($"Can't select {profile.Description} because its already selected.");
					}
					_roomPrices.First(x=>x.Id == rowId).ProfileId = profile.Id;
					_roomPrices.First(x => x.Id == rowId).Description = profile.Description;
					// The handler is detached before ItemsSource is swapped, so the swap and
					// reselect below do not re-enter this method.
					cmb.SelectionChanged -= cmb_SelectionChanged;
					cmb.ItemsSource = new[] { _items.First(x => x.Id == profile.Id) }.ToList();
					cmb.SelectedIndex = 0;
                    foreach (var drp in _cmbs)
                    {
						if (drp.SelectedIndex < 0)
							drp.ItemsSource = GetItems();
                    }
				}
			}catch(Exception ex)
			{
				App.Alert(ex.Message);
			}
		}

		private void AddItem(object sender, RoutedEventArgs e)
		{
			try
			{
				// The new Id is count + 1, which matches the numbering SetView gives.
				_roomPrices.Add(new RoomTypePriceModel { Id = _roomPrices.Count + 1 });
				SetView();
			}catch(Exception ex)
			{
				App.Alert(ex.Message);
			}
		}

		private void RemoveItem(object sender, RoutedEventArgs e)
		{
			try
			{
				var btn = (Button)sender;
				_roomPrices = _roomPrices.Where(x => x.Id != int.Parse(btn.Uid)).ToList();
				SetView();
			}catch(Exception ex)
			{
				App.Alert(ex.Message);
			}
		}

		private List<int> GetSelectedIds() => _roomPrices.Where(x => x.ProfileId > 0).Select(x=>x.ProfileId).ToList();
		private List<ListItem> GetItems() => _items.Where(x => !GetSelectedIds().Contains(x.Id)).ToList();
		public int StaffId { get; set; }

		private void Submit_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// A selected profile with a price of 0 blocks the submit; rows without a profile
				// are dropped below.
				if (_roomPrices.Any(x=>x.ProfileId > 0 && x.Price == 0))
					throw new InvalidOperationException("Please make sure you have entered price for all the selected profiles");
				var now = Shared.Now;
				_prices = _roomPrices.Where(x => x.ProfileId > 0).Select(x => new RoomTypeProfilePrice
				{
					ProfileId = x.ProfileId,
					RoomTypeId = x.RoomTypeId,
					Description = x.Description,
					Price = x.Price,
					UpdatedBy = App.CurrentUser.Username,
					UpdatedOn = now
				}).ToList();
				App.Log("Room type pricing was completed", ValbeVan.Common.Enums.LogType.FETCH);
				DialogResult = true;
			}catch(Exception ex)
			{
				App.Alert(ex.Message);
			}
		}
	}
}
