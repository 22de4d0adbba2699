/*
 * Edits the company details printed on receipts and the receipt logo. The constructor loads the
 * app configuration and passes it through the Model setter, which copies each field into its text
 * box and draws the logo if one is stored. Submit requires every field except the website, copies
 * the text boxes back onto the same AppConfig and saves it through the repository. Clicking the
 * image replaces the logo separately from Submit and updates App.Config.
 */
#region

using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using Drawing = System.Drawing;
using Button = System.Windows.Controls.Button;
using MessageBox = System.Windows.Forms.MessageBox;

#endregion

namespace ValbeVan.WPF.Dialogs
{
    public partial class ReceiptDetailsDialog
    {
        private readonly Misc rep = new Misc();
        private AppConfig _model;

        public ReceiptDetailsDialog()
        {
            InitializeComponent();
            Model = rep.GetConfig();
            Buttons = new[]
                      {
                          new Button
                          {
                              Content = "Submit",
                              IsDefault = true
                          },
                          CancelButton
                      };
            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// Setting Model pushes the values into the controls. Getting it returns the same instance,
        /// which Submit and the logo handler both change in place.
        /// </summary>
        protected AppConfig Model
        {
            get { return _model; }
            set
            {
                txtCompanyName.Text = value.CompanyName;
                txtAddress.Text = value.Address;
                txtPhoneNo.Text = value.PhoneNo;
                txtEmailAddress.Text = value.EmailAddress;
                txtWebsite.Text = value.Website;
                txtThankYouMessage.Text = value.ThankYouMessage;
                if (value.Logo != null)
                {
                    SetLogo(value.Logo.ToArray());
                }
                // A config without a logo leaves whatever image the control already shows.
                _model = value;
            }
        }

        private void SetLogo(byte[] bytes)
        {
            var ms = new MemoryStream(bytes, 0, bytes.Length);
            ms.Write(bytes, 0, bytes.Length);
            // Write leaves the position at the end of the stream, so resetting it lets the
            // BitmapImage read the image from its first byte.
            ms.Position = 0;
            var bitmap = new System.Windows.Media.Imaging.BitmapImage();
            bitmap.BeginInit();
            bitmap.StreamSource = ms;
            bitmap.EndInit();
            imgLogo.Source = bitmap;
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var errors = new List<string>();
                if (string.IsNullOrEmpty(txtCompanyName.Text))
                {
                    errors.Add("please Company Name");
                }
                if (string.IsNullOrEmpty(txtAddress.Text))
                {
                    errors.Add("please enter Address");
                }
                if (string.IsNullOrEmpty(txtPhoneNo.Text))
                {
                    errors.Add("please enter PhoneNo");
                }
                if (string.IsNullOrEmpty(txtEmailAddress.Text))
                {
                    errors.Add("please enter Email Address");
                }
                if (string.IsNullOrEmpty(txtThankYouMessage.Text))
                {
                    errors.Add("please enter Message");
                }
                // All missing fields are reported together in one alert, one per line.
                if (errors.Count != 0) throw new InvalidOperationException(string.Join(Environment.NewLine, errors));

                Model.CompanyName = txtCompanyName.Text;
                Model.Address = txtAddress.Text;
                Model.PhoneNo = txtPhoneNo.Text;
                Model.EmailAddress = txtEmailAddress.Text;
                Model.Website = txtWebsite.Text;
                Model.ThankYouMessage = txtThankYouMessage.Text;
                // Because the image handler may have set _model.Logo, this save also carries the
                // current logo.
                rep.UpdateConfig(Model);
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Image_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The file picker uses the PNG export filter from Shared.
                var dialog = new System.Windows.Forms.OpenFileDialog { Filter = Shared.GetSaveFileDialogFilter(PrintMode.ExportToPNG) };
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The new bytes go onto the local model and to Shared.UpdateLogoGetConfig. The
                    // config that call returns replaces App.Config, and the displayed logo comes
                    // from that config, not from the local bytes.
                    _model.Logo = Shared.ImageToByte(new Drawing.Bitmap(dialog.FileName));
                    App.Config = Shared.UpdateLogoGetConfig(_model.Logo);
                    SetLogo(App.Config.Logo.ToArray());
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
