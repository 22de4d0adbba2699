/*
 * Enters or edits the vital signs of one consultation. The constructor prefills the fields from
 * the consultation's first Vitals health record when one exists; otherwise it shows only the
 * current time from Shared.Now. Submit packs the text fields into a VitalsModel and saves it with
 * the consultation id, the entered date and the current user.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Repository;

namespace ValbeVan.WPF.Medical.Clinic
{
    /// <summary>
    /// Interaction logic for VitalsDialog.xaml
    /// </summary>
    public partial class VitalsDialog : ModernDialog
    {
        private readonly Repository.Medical _rep;
        private readonly Entities.Consultation _consultation;

        public VitalsDialog(Repository.Medical rep,Entities.Consultation consultation)
        {
            InitializeComponent();
            _rep        = rep;
            _consultation = consultation;
            // This is the default time, which is replaced below by the stored record's date when
            // vitals already exist.
            txtDateTime.Text = Shared.Now.ToString();
            if (_consultation.HealthRecords.Any(x => x.Type == ValbeVan.Common.Enums.HealthRecordType.Vitals))
            {
                var rec = _consultation.HealthRecords.First(x => x.Type == ValbeVan.Common.Enums.HealthRecordType.Vitals);
                var vitals = new Entities.VitalsModel(rec.JsonData);
                txtTemperature.Text = vitals.Temperature;
                txtBloodPressure.Text = vitals.BloodPressure;
                txtBodyWeight.Text = vitals.Weight;
                txtBreathingRate.Text = vitals.Breathing;
                txtPulseRate.Text = vitals.PulseRate;
                txtDateTime.Text = rec.Date.ToString();
            }
            Buttons = new[] { new System.Windows.Controls.Button() { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Arguments follow the constructor's order (temperature, pulse, breathing, blood
                // pressure, weight), which differs from the order the fields are filled above.
                var vital = new Entities.VitalsModel(txtTemperature.Text, txtPulseRate.Text, txtBreathingRate.Text,
                    txtBloodPressure.Text, txtBodyWeight.Text                    
                    );

                // Convert.ToDateTime parses with the current culture, the same culture ToString
                // used to prefill the field. A date that cannot be parsed throws into the catch,
                // which keeps the dialog open.
                _rep.Save(vital, _consultation.Id, Convert.ToDateTime(txtDateTime.Text),App.CurrentUser.UserId, App.CurrentUser);
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
