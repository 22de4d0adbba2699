/*
 * Collects a description and a multi flag for one custom tag and saves it through the Misc
 * repository when Submit is clicked. The type-only constructor sets up an add dialog. The tag
 * constructor chains to it and then fills the fields and _tagId from an existing tag, so Submit
 * sends that tag's Id back with the edited values. DialogResult becomes true only after Save
 * returns without throwing.
 */
using ValbeVan.Entities;
using FirstFloor.ModernUI.Windows.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Repository;

namespace ValbeVan.WPF.Dialogs
{
    public partial class CustomTagDialog : ModernDialog
    {
        readonly Misc _rep = new Misc();
        /// <summary>
        /// Fixed at construction and copied onto the saved tag; the dialog offers no way to change
        /// it.
        /// </summary>
        public CustomTagType _type;
        /// <summary>
        /// Stays 0 unless the update constructor copies the existing tag's Id into it.
        /// </summary>
        public Int32 _tagId;

        /// <summary>
        /// All Branch users have access,
        /// Used to add Customer Tag, Product Tag
        /// </summary>
        public CustomTagDialog(Misc rep, CustomTagType type)
        {
            InitializeComponent();
            _rep = rep;
            _type = type;

            // Submit is the default button, so Enter runs Submit_Click; Cancel closes without
            // saving.
            Buttons = new Button[] { new Button { Content = "Submit" , IsDefault = true }, CancelButton };

            Buttons.First().Click += new RoutedEventHandler(this.Submit_Click);
        }

        /// <summary>
        /// All Branch users have update access for this dialog
        /// </summary>
        public CustomTagDialog(Misc rep, CustomTag tag) 
            : this(rep, tag.Type)
        {
            
            Title = "Update Custom Tag";
            _tagId = tag.Id;
            txtDescription.Text = tag.Description;
            chkMulti.IsChecked = tag.Multi;
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if(string.IsNullOrEmpty(txtDescription.Text))
                {
                    // Throwing sends the message to the same alert as a failed save and leaves
                    // DialogResult unset, so the dialog stays open.
                    throw new InvalidOperationException("you must enter a description");
                }

                _rep.Save(new CustomTag
                {
                    Id = _tagId,
                    Type = _type,
                    Description = txtDescription.Text,
                    Multi = chkMulti.IsChecked.Value,
                    UniversalId = ""
                });
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
