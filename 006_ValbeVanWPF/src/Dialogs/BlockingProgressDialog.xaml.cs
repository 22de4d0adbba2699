using FirstFloor.ModernUI.Windows.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using System.Threading;

namespace ValbeVan.WPF.Dialogs
{
    /// <summary>
    /// A modal dialog that runs an action and shows a progress bar until it completes.
    /// The dialog offers no buttons; a cancel button is shown only when cancelling is allowed.
    /// </summary>
    public partial class BlockingProgressDialog : ModernDialog
    {
        private Exception _exception;
        private CancellationTokenSource _cancellationTokenSource;

        public BlockingProgressDialog()
        {
            InitializeComponent();
            // Override default OK/Cancel buttons with an empty set
            this.Buttons = new List<Button>().ToArray();
        }

        /// <summary>
        /// Runs the given action, showing a modal dialog with a spinner until it completes.
        /// </summary>
        public async Task<bool> ExecuteAsync(Func<Task> action, string statusMessage = "Processing...", bool allowCancel = false)
        {
            // The token is dropped here, so Cancel cannot stop such an action; it only makes the
            // call return false once the action ends.
            return await ExecuteAsync(async (ct) => await action(), statusMessage, allowCancel);
        }

        /// <summary>
        /// Runs the given action with a CancellationToken, showing a modal dialog with a spinner until it completes.
        /// </summary>
        public async Task<bool> ExecuteAsync(Func<CancellationToken, Task> action, string statusMessage = "Processing...", bool allowCancel = false)
        {
            txtStatus.Text = statusMessage;
            _exception = null;
            _cancellationTokenSource = new CancellationTokenSource();

            if (allowCancel)
            {
                btnCancel.Visibility = Visibility.Visible;
            }

            // Run the action on a background thread, then show the dialog on the Dispatcher.
            var actionTask = Task.Run(async () =>
            {
                try
                {
                    // A cancelled action ends quietly; the caller learns of it from the false
                    // result, not an exception.
                    await action(_cancellationTokenSource.Token);
                }
                catch (OperationCanceledException)
                {
                    // Expected when user clicks Cancel
                }
                catch (Exception ex)
                {
                    // Kept so the dialog still closes; it is rethrown to the caller below.
                    _exception = ex;
                }
            });

            // Show dialog on the UI thread (Dispatcher processes this while we await below)
            var shownSource = new TaskCompletionSource<bool>();
            ContentRendered += (s, e) => shownSource.TrySetResult(true);
            Task.Run(() => Dispatcher.Invoke(() => ShowDialog()));

            // Wait for the action to complete, then close the dialog on the Dispatcher
            await actionTask;
            await shownSource.Task;
            Dispatcher.Invoke(() =>
            {
                // Judged by the token, not by how the action ended: after a Cancel click this is
                // false even if the action finished its work.
                DialogResult = _exception == null && !_cancellationTokenSource.IsCancellationRequested;
                Close();
            });

            if (_exception != null)
            {
                throw _exception;
            }

            return !_cancellationTokenSource.IsCancellationRequested;
        }

        /// <summary>
        /// Updates the status message shown in the dialog.
        /// </summary>
        public void UpdateStatus(string message)
        {
            // Marshalled to the UI thread so the action may call this from its background thread.
            Dispatcher.Invoke(() => txtStatus.Text = message);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Disabled so Cancel is requested only once.
            btnCancel.IsEnabled = false;
            txtStatus.Text = "Cancelling...";
            _cancellationTokenSource?.Cancel();
        }
    }
}
