/*
 * Provides a maintenance dialog for a card encoder, reached through the static Encoder class:
 * buttons read and clear cards, test the port, and show, copy or register the encoder
 * registration. The main action, Write Data, reads the card number typed in txtCardNo and the card
 * type picked in cmbCardType, then calls the matching Encoder write method. Some card types need
 * more input first, such as a room, floor, building or second card number. Each of these comes
 * from a modal dialog, and cancelling it throws. Every handler catches all exceptions and shows
 * the message through App.Alert, so no failure escapes the dialog.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.CR60W;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Dev_C_Sharp;
using ValbeVan.Common.Extensions;

#nullable disable
namespace ValbeVan.WPF.Dialogs
{
    using Hotel = ValbeVan.Repository.Hotel;
    /// <summary>
    /// Interaction logic for ManageCardsDialog.xaml
    /// </summary>
    public partial class ManageCardsDialog : ModernDialog
    {
        /// <summary>
        /// Repository that supplies the rooms, floors and buildings offered when a card type needs
        /// a location.
        /// </summary>
        private readonly Hotel _rep;

        public ManageCardsDialog(Hotel rep)
        {
            this.InitializeComponent();
            this._rep = rep;
            // Enum.GetValues returns the values sorted by magnitude, and Distinct drops aliases
            // that share a value. WriteToCard casts the selected index straight back to CardType,
            // so this order must line up with the enum values.
            this.cmbCardType.ItemsSource = Enum.GetValues(typeof(CardType)).Cast<CardType>().Distinct();
            Button[] buttonArray = new Button[2]
            {
        new Button()
        {
          Content = "Write Data",
          IsDefault = true,
          Margin = new Thickness(2.0, 0.0, 0.0, 0.0)
        },
        this.CancelButton
            };
            foreach (Button button in buttonArray)
            {
                // The click handler is found by matching the button label, so changing the "Write
                // Data" text would leave the button unwired.
                if (button.Content.ToString() == "Write Data")
                    button.Click += new RoutedEventHandler(this.WriteToCard);
            }
            this.Buttons = buttonArray;
        }

        /// <summary>
        /// Tries registration with the configured key first, and asks for another key only when
        /// that fails and the user answers Yes.
        /// </summary>
        private static void Register()
        {
            if (Encoder.Register(""))
            {
                App.Alert("System successfully registered with key:\n" + App.Config.CR60WKey);
            }
            else if (App.Alert("Counld not register with key:\n" + App.Config.CR60WKey + "\n\nDo you want to try another key?", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                // The current registration details are read only to prefill the key prompt.
                RegDetails registerDetails = Encoder.GetRegDetails();
                TextDialog textDialog = new TextDialog(false);
                textDialog.lbl.Content = (object)"Enter key";
                textDialog.Text = registerDetails.Key;
                // A cancelled or closed prompt (false or null) ends the attempt without trying the
                // typed key.
                if (!textDialog.ShowDialog().GetValueOrDefault())
                    return;
                if (Encoder.Register(textDialog.Text))
                {
                    App.Alert("Registration was successful with key:\n" + textDialog.Text);
                }
                else
                {
                    App.Alert("Counld not register with key:\n" + textDialog.Text);
                }
            }
        }

        private void ClearCardType(object sender, RoutedEventArgs e)
        {
            try
            {
                Encoder.ClearCardType();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void ClearCardData(object sender, RoutedEventArgs e)
        {
            try
            {
                Encoder.ClearCardData();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// The card's numeric Type is cast to CardType and shown by name together with the card
        /// data.
        /// </summary>
        private void ReadFromCard(object sender, RoutedEventArgs e)
        {
            try
            {
                CardResponse cardResponse = Encoder.ReadCard();
                App.Alert(string.Format("{0} - {1}", ((CardType)cardResponse.Type).GetName(), cardResponse.Data));
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void ReadFromDataCard(object sender, RoutedEventArgs e)
        {
            try
            {
                S70CardResponse cardResponse = Encoder.ReadFromRecordCard();
                App.Alert(cardResponse.LockInfo + "\n" + cardResponse.Data);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Port 0 is opened only as a test and is closed afterwards whether or not the open
        /// succeeded.
        /// </summary>
        private void TestPort(object sender, RoutedEventArgs e)
        {
            try
            {
                App.Alert(Encoder.OpenPort(0) ? "Port was successfully opened!" : "Could not open port!!!");
                Encoder.ClosePort(0);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void GetRegDetails(object sender, RoutedEventArgs e)
        {
            try
            {
                RegDetails regDetails = Encoder.GetRegDetails();
                // The id and key are joined by a newline, copied to the clipboard and also shown
                // in an alert.
                string str = regDetails.Id + "\n" + regDetails.Key;
                Clipboard.SetText(str);
                App.Alert(str);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Wraps the static registration flow so exceptions from the encoder end up in an alert.
        /// </summary>
        private void Register(object sender, RoutedEventArgs e)
        {
            try
            {
                ManageCardsDialog.Register();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void GetValidity(object sender, RoutedEventArgs e)
        {
            try
            {
                // The validity is computed from freshly read registration details, not from
                // anything cached in the dialog.
                App.Alert(string.Format("Registration expires in {0} days", (object)Encoder.GetValidDays(Encoder.GetRegDetails())));
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Only an explicit OK (true) counts. Cancel or close throws, and WriteToCard turns that
        /// into an alert, so no card is written.
        /// </summary>
        private Room GetRoom()
        {
            var list = this._rep.GetRooms();
            SelectDialog selectDialog = new SelectDialog(list);
            var ok = selectDialog.ShowDialog();
            if (ok == true)
            {
                // Returns the matching element from the repository list rather than the dialog's
                // own item, looked up by Id.
                return list.First(x => x.Id == selectDialog.Item.Id);
            }
            throw new InvalidOperationException("Please select a room from the list");
        }

        /// <summary>
        /// Same flow as GetRoom, over the repository's floors.
        /// </summary>
        private Floor GetFloor()
        {
            var list = this._rep.GetFloors();
            SelectDialog selectDialog = new SelectDialog(list);
            var ok = selectDialog.ShowDialog();
            if (ok == true)
            {
                return list.First(x => x.Id == selectDialog.Item.Id);
            }
            throw new InvalidOperationException("Please select a floor from the list");
        }

        /// <summary>
        /// Same flow as GetRoom, over the repository's buildings.
        /// </summary>
        private Building GetBuilding()
        {
            var list = this._rep.GetBuildings();
            SelectDialog selectDialog = new SelectDialog(list);
            
            var ok = selectDialog.ShowDialog();
            if (ok == true)
            {
                return list.First(x => x.Id == selectDialog.Item.Id);
            }
            
            throw new InvalidOperationException("Please select a building from the list");
        }

        /// <summary>
        /// Asks for a second card number. The text must pass App.IsNumeric, otherwise the method
        /// throws and nothing is written.
        /// </summary>
        private int GetCardNumber()
        {
            TextDialog textDialog = new TextDialog(false);
            var ok = textDialog.ShowDialog();
            if (ok == true && App.IsNumeric(textDialog.Text))
            {
                return Convert.ToInt32(textDialog.Text);
            }
            
            throw new InvalidOperationException("Please a valid card number");
        }

        private void WriteToCard(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any error from conversion, a selection dialog or the encoder is caught below and
                // shown, so a failed write never closes the dialog.
                if (!App.IsNumeric(this.txtCardNo.Text))
                    throw new InvalidOperationException("Please enter a valid card number");
                int number = Convert.ToInt32(this.txtCardNo.Text);
                // The selected index is used directly as the CardType value. An index that matches
                // no case, such as -1 when nothing is selected, writes nothing.
                switch ((CardType)this.cmbCardType.SelectedIndex)
                {
                    case CardType.Authorization:
                        Encoder.WriteAuthCard(number, DateTime.Now, 20);
                        break;
                    case CardType.TimeSync:
                        Encoder.WriteTimeSyncCard(number);
                        break;
                    case CardType.RoomNumber:
                        Encoder.WriteRoomNumberCard(number, this.GetRoom());
                        break;
                    case CardType.Building:
                        Encoder.WriteBuildingCard(number, MasterCardType.Normal, this.GetBuilding());
                        break;
                    case CardType.Master:
                        Encoder.WriteMasterCard(number, MasterCardType.Normal);
                        break;
                    case CardType.Floor:
                        Encoder.WriteFloorCard(number, MasterCardType.Normal, this.GetFloor());
                        break;
                    case CardType.Emmergency:
                        Encoder.WriteEmmergencyCard(number, MasterCardType.Normal);
                        break;
                    case CardType.Checkout:
                        Encoder.WriteCheckoutCard(number);
                        break;
                    case CardType.Close:
                        Encoder.WriteCloseCard(number, DateTime.Now);
                        break;
                    // The typed number is the card being written, and GetCardNumber prompts for
                    // the other card number passed along with it.
                    case CardType.Lost:
                        Encoder.WriteLostCard(number, LostCardMode.DisableCurrentCard, this.GetCardNumber());
                        break;
                    case CardType.Record:
                        Encoder.WriteRecordCard(number, DateTime.Now);
                        break;
                    // A guest card is issued for the chosen room and stays valid until one hour
                    // from now.
                    case CardType.Guest:
                        Encoder.WriteGuestCard(number, DateTime.Now.AddHours(1.0), this.GetRoom());
                        break;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
