/*
 * Shows a message passed in by the caller. Unlike the other dialogs here, it neither replaces
 * Buttons nor handles a submit.
 */
using FirstFloor.ModernUI.Windows.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF
{
    public partial class MessageWithLinkDialog : ModernDialog
    {
        public MessageWithLinkDialog(string message)
        {
            InitializeComponent();
            txtMessage.Text = message;
        }

    }
}
