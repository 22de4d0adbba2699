/*
 * Edits one product's cost, retail price and its other price tiers, then saves the changed values
 * with audit logs through the repository. The constructor fills the fixed cost and retail controls
 * and builds one row per extra price item in stk, limited by the current user's roles. On submit,
 * GetModels reads those rows back by position, validation rejects any price below cost, and
 * GetLogs compares each item with the product's stored price items. If the product is a material
 * in formulas and its cost or retail changed, the user may push summed costs or prices to each
 * formula product.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Customs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ValbeVan.Common.Extensions;

namespace ValbeVan.WPF.Admin.Products
{
    public partial class PriceChangeDialog : ModernDialog
    {
        private readonly Repository.Products _rep;
        private Product _product;

        /// <summary>
        /// Set only inside GetModels, so Submit_Click must call GetModels before it checks them for
        /// the formula cascade; nothing sets them back to false.
        /// </summary>
        private bool _costChanged ;
        private bool _priceChanged ;


        public PriceChangeDialog(Repository.Products rep,Product product)
        {
            InitializeComponent();

            _rep = rep;
            _product = product;

            Heading.Text = _product.Description;
            Desc.Text = string.Format("{0}, {1} - {2}", _product.Category.Description, _product.Category.Department.Description, _product.Code);

            // Falls back from the product markup to the category margin, then the department
            // margin. Example: 0, 0, 25 gives 25. This writes into the passed-in product, and that
            // value is later given to Save.
            if (_product.Markup == 0) _product.Markup = _product.Category.Margin;
            if (_product.Markup == 0) _product.Markup = _product.Category.Department.Margin;

            txtPrice.Id = _product.ProductId;
            txtPrice.Cost = _product.Cost;
            txtPrice.Markup = _product.Markup;
            txtPrice.Price = _product.Price;
            txtPrice.ToolTip = PriceTypes.Retail;

            txtCost.Text = _product.Cost.ToString("N2");
            txtCost.Uid = _product.ProductId.ToString();
            txtCost.ToolTip = PriceTypes.Cost;

            // Reloads the current user so the role checks below use current roles.
            App.CurrentUser = Shared.GetUser(App.CurrentUser.UserId);
            // Either role can see the cost panel, but only Admins_Operations can edit it.
            wrpCost.Visibility = App.CurrentUser.HasRole(Roles.Supervisor_Directors_Admins_Operations) || App.CurrentUser.HasRole(Roles.Admins_Operations) ? Visibility.Visible : Visibility.Collapsed;
            txtCost.IsReadOnly = !App.CurrentUser.HasRole(Roles.Admins_Operations);

            // Cost and Retail are left out of the dynamic rows because the fixed txtCost and
            // txtPrice controls handle them. Users without the Staff role see neither panel and
            // get only wholesale rows for the default profile.
            var hideCost = !App.CurrentUser.HasRole(Roles.Staff);
            var prices = _product.PriceItems.Where(x => x.Type != PriceTypes.Cost && x.Type != PriceTypes.Retail).ToList();

            if (hideCost)
            {
                wrpCost.Visibility = Visibility.Collapsed;
                wrpPrice.Visibility = Visibility.Collapsed;

                prices = prices.Where(x => x.Type == PriceTypes.WholeSale && x.ProfileId == App.Config.DefaultProfile).ToList();
            }


            wrpCost.ToolTip = PriceTypes.Cost.GetName();
            wrpPrice.ToolTip = PriceTypes.Retail.GetName();

            foreach (var price in prices)
            {
                // Every row keeps the label at Children[0] and the editor at Children[1]. The
                // ToolTip holds the PriceTypes value and the Uid holds its name. GetModels and
                // txtCost_KeyUp depend on this layout.
                WrapPanel wrp = new WrapPanel
                {
                    Margin = new Thickness(0,0,0,5),
                    ToolTip = price.Type,
                    Uid = price.Type.ToString()                    
                };

                Label lbl = new Label {Content = price.Description, Padding = new Thickness(3), ToolTip = price.Type, Width = 200 };

                wrp.Children.Add(lbl);

                // Wholesale rows get a PriceMarkupBox tied to the product cost and the row's
                // markup. Other tiers get a plain TextBox that keeps the PriceId in its Uid.
                if (price.Type == PriceTypes.WholeSale)
                {
                    var txtWholeSale = new PriceMarkupBox
                    {
                        Id = price.PriceId,
                        Width = 200,
                        Price = price.Price,
                        Cost = _product.Cost,
                        Markup = price.Markup,
                        Uid = price.PriceId.ToString(),
                        ToolTip = price.Type,
                        Name = string.Format("txt{0}{1}", price.Type, price.PriceId)
                    };

                    wrp.Children.Add(txtWholeSale);
                }
                else
                {
                    TextBox txt = new TextBox
                    {
                        TextWrapping = TextWrapping.Wrap, 
                        Width = 200, 
                        Text = price.Price.ToString("N2"), 
                        Uid = price.PriceId.ToString(), 
                        ToolTip = price.Type,
                        Name =  string.Format("txt{0}{1}", price.Type,price.PriceId)
                    };

                    txt.GotFocus += txt_GotFocus;

                    wrp.Children.Add(txt);
                }

                

                stk.Children.Add(wrp);
            }
            
            // Submit is the default button, so Enter triggers Submit_Click.
            Buttons = new[] {new Button { Content = "Submit", IsDefault = true}, CancelButton};
            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// Cost and Retail items are added only when they differ from the product. Every dynamic
        /// row is always added. Cost and Retail use the ProductId as their PriceId, which GetLogs
        /// uses to find the matching stored item.
        /// </summary>
        List<PriceItem> GetModels()
        {
            var prices = new List<PriceItem>();

            // CostPrice parses txtCost on each read. Submit_Click checks that the text is numeric
            // before it calls this method.
            if(_product.Cost != CostPrice)
            {
                _costChanged = true;

                prices.Add(new PriceItem()
                {
                    ProductId = _product.ProductId,
                    Description = "Cost Price",
                    Price = CostPrice,
                    PriceId = _product.ProductId,
                    Type = PriceTypes.Cost
                });
            }

            if(_product.Price != txtPrice.Price || _product.Markup != txtPrice.Markup)
            {
                _priceChanged = true;

                prices.Add(new PriceItem()
                {
                    ProductId = _product.ProductId,
                    Description = "Selling Price",
                    Price = txtPrice.Price,
                    Markup = txtPrice.Markup,
                    PriceId = _product.ProductId,
                    Type = PriceTypes.Retail
                });
            }

            foreach (WrapPanel wrp in stk.Children)
            {
                // The ToolTip holds the boxed PriceTypes set in the constructor. It is matched
                // here by name, and the cast below unboxes it back to the enum.
                if(wrp.ToolTip.ToString() == PriceTypes.WholeSale.ToString())
                {
                    var txtWholeSale = (PriceMarkupBox)wrp.Children[1];

                    prices.Add(new PriceItem()
                    {
                        ProductId = _product.ProductId,
                        Description = ((Label)wrp.Children[0]).Content.ToString(),
                        Price = txtWholeSale.Price,
                        PriceId = txtWholeSale.Id,
                        Type = (PriceTypes)wrp.ToolTip,
                        Markup = txtWholeSale.Markup
                    });
                }
                else
                {
                    // Non-numeric text in a tier box makes Convert.ToDecimal throw. Submit_Click
                    // catches the exception and shows it in an alert.
                    var txt =  (TextBox)wrp.Children[1];

                    prices.Add(new PriceItem()
                    {
                        ProductId = _product.ProductId,
                        Description = ((Label)wrp.Children[0]).Content.ToString(),
                        Price = Convert.ToDecimal(txt.Text),
                        PriceId = Convert.ToInt32(txt.Uid),
                        Type = (PriceTypes)wrp.ToolTip,
                    });
                }
            }

            return prices;
        }

        /// <summary>
        /// For each item, First finds the stored item with the same Type and PriceId, and it throws
        /// if there is none. A log is written only when the price differs, so a change to markup
        /// alone is not logged. Example: a stored wholesale price of 12.00 and a new one of 13.50
        /// give one entry, "changed from 12.00 to 13.50".
        /// </summary>
        List<Log> GetLogs(List<PriceItem> prices)
        {
            var now = Shared.Now;

             var logs = new List<Log>();

            foreach (var itm in prices)
            {
                var priceItm = _product.PriceItems.First(x => x.Type == itm.Type && x.PriceId == itm.PriceId);

                if(priceItm.Price != itm.Price)
                {
                    logs.Add(new Log
                    {
                        Date = now,
                        StaffUId = App.CurrentUser.GetUniversalId(),
                        ItemUId = _product.UniversalId,
                        Type = LogTypes.Material,
                        OutletId = App.Config.OutletId,
                        Description = string.Format("The {0} of {1} was changed from {2:N2} to {3:N2} by {4} on {5}",
                            itm.Description,
                            _product.Description,
                            priceItm.Price,
                            itm.Price,
                            App.CurrentUser.Username, App.CurrentPOS.Description)
                    });
                }    
            }

            return logs;
        }

        /// <summary>
        /// Parses the current text on every read and throws if the text is not numeric.
        /// </summary>
        decimal CostPrice
        {
            get{ return Convert.ToDecimal(txtCost.Text); }
        }

        /// <summary>
        /// On each key release, sends the typed cost to the retail box and to every wholesale box
        /// so they work from it. Text that does not parse, such as an empty box, makes Convert
        /// throw. The empty catch then leaves the previous cost in those boxes.
        /// </summary>
        void txtCost_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                txtPrice.Cost = Convert.ToDecimal(txtCost.Text);

                if(_product.PriceItems.Any(x => x.Type == PriceTypes.WholeSale))
                {
                    // Wholesale rows are found by their Uid, which the constructor set to the type
                    // name.
                    foreach (WrapPanel wrp in stk.Children)
                        if (wrp.Uid == PriceTypes.WholeSale.ToString()) ((PriceMarkupBox)wrp.Children[1]).Cost = Convert.ToDecimal(txtCost.Text);
                }

            }
            catch
            {

            }
        }

        /// <summary>
        /// Selects all the text on focus, so typing replaces the old price.
        /// </summary>
        void txt_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }

        /// <summary>
        /// Runs its checks in order: cost is numeric, retail is valid, retail is not below cost,
        /// then every tier is not below cost. Any exception stops the save and is shown to the
        /// user.
        /// </summary>
        void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                #region validations

                if (!App.IsNumeric(txtCost.Text)) throw new InvalidOperationException("Please enter a valid cost price");

                if (!txtPrice.IsValid) throw new InvalidOperationException("Please enter a valid selling price");


                var cost = CostPrice;
                // Example: a cost of 10.00 and a retail price of 9.50 is rejected here.
                if(txtPrice.Price < cost)
                {
                    throw new InvalidOperationException("The selling price can't be less than the prevailing cost price");
                }

                var prices = GetModels();

                // Checks every non-cost item, including tiers that did not change, against the
                // entered cost. It lists all the prices that are too low in one message.
                if (prices.Any(x => x.Type != PriceTypes.Cost && x.Price < cost))
                {
                    throw new InvalidOperationException("Can't continue, please check the following prices:\n\n" + string.Join("\n", prices.Where(x => x.Type != PriceTypes.Cost && x.Price < cost).Select(x => string.Format("The price: {0} of {1:N2} can't be less than the prevailing cost price of {2:N2}", x.Description, x.Price, cost))));
                }

                #endregion

                // Saves with _product.Markup, which may be the fallback from the constructor. The
                // retail item also carries the markup from txtPrice.
                _rep.Save(prices, _product.Markup, _product.ProductId, GetLogs(prices), App.CurrentUser);

                if(_product.ProductFormulaMaterials.Any())
                {
                    if (_costChanged || _priceChanged)
                    {
                        if (App.Alert(_product.Description + " is a raw material to one or more products.\nWould you like to change the cost / selling price for these products as well?\n\n" + string.Join("\n", _product.ProductFormulaMaterials.Select(x => x.ProductFormula.Product.Description)), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            // Reloads the product so the formula materials below read the values
                            // that were just saved.
                            _product = _rep.GetProduct(_product.ProductId);

                            foreach (var mat in _product.ProductFormulaMaterials)
                            {
                                var matPrices = new List<PriceItem>();
                                var matLogs = new List<Log>();
                                var now = Shared.Now;

                                // The new formula cost is the plain sum of its materials' costs,
                                // with no quantity applied. Example: materials at 4.00 and 6.50
                                // give 10.50. The log's old value is the formula product's cost
                                // from the reload.
                                if(_costChanged)
                                {
                                    var item = new PriceItem()
                                    {
                                        ProductId = mat.FormulaId,
                                        Description = "Cost Price",
                                        Price = mat.ProductFormula.ProductFormulaMaterials.Sum(x => x.Product.Cost),
                                        PriceId = mat.FormulaId,
                                        Type = PriceTypes.Cost
                                    };

                                    matPrices.Add(item);

                                    matLogs.Add(new Log
                                    {
                                        Date = now,
                                        StaffUId = App.CurrentUser.GetUniversalId(),
                                        ItemUId = mat.ProductFormula.Product.UniversalId, 
                                        Type = LogTypes.Material,
                                        OutletId = App.Config.OutletId,
                                        Description = string.Format("The cost price of {0} was changed from {1:N2} to {2:N2} as a result of cost price change on {3} by {4} on {5}",
                                            mat.ProductFormula.Product.Description,
                                            mat.ProductFormula.Product.Cost,
                                            item.Price,
                                            _product.Description,
                                            App.CurrentUser.Username, App.CurrentPOS.Description)
                                    });
                                }

                                // The selling price is summed the same way, from each material's
                                // Price.
                                if(_priceChanged)
                                {
                                    var item = new PriceItem()
                                    {
                                        ProductId = mat.FormulaId,
                                        Description = "Selling Price",
                                        Price = mat.ProductFormula.ProductFormulaMaterials.Sum(x => x.Product.Price),
                                        PriceId = mat.FormulaId,
                                        Type = PriceTypes.Retail,
                                    };

                                    matPrices.Add(item);

                                    matLogs.Add(new Log
                                    {
                                        Date = now,
                                        StaffUId = App.CurrentUser.GetUniversalId(),
                                        ItemUId = mat.ProductFormula.Product.UniversalId, 
                                        Type = LogTypes.Material,
                                        OutletId = App.Config.OutletId,
                                        Description = string.Format("The selling price of {0} was changed from {1:N2} to {2:N2} as a result of selling price change on {3} by {4} on {5}",
                                            mat.ProductFormula.Product.Description,
                                            mat.ProductFormula.Product.Price,
                                            item.Price,
                                            _product.Description,
                                            App.CurrentUser.Username, App.CurrentPOS.Description)
                                    });
                                }
                                                                
                                // Saves each formula product separately, using that product's own
                                // markup.
                                _rep.Save(matPrices, mat.ProductFormula.Product.Markup, mat.FormulaId, matLogs, App.CurrentUser);
                            }
                        }   
                    }
                }
                
                // Reached only when no step above threw, so the dialog closes only after all saves
                // are done.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
