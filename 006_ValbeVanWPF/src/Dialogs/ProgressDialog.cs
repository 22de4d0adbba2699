/*
 * Once the dialog's content has rendered, starts a BackgroundWorker that reports progress 0
 * through 99, one step every 100 ms. That takes about ten seconds, and each report moves the
 * progress bar.
 */
using FirstFloor.ModernUI.Windows.Controls;
using System;
using System.ComponentModel;
using System.Threading;

namespace ValbeVan.WPF.Dialogs
{
    /// <summary>
    /// Interaction logic for ProgressDialog.xaml
    /// </summary>
    public partial class ProgressDialog : ModernDialog
    {
        public ProgressDialog()
        {
            InitializeComponent();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // WorkerReportsProgress must be true, or ReportProgress throws
            // InvalidOperationException.
            BackgroundWorker bg = new BackgroundWorker { WorkerReportsProgress = true };
            bg.DoWork += worker_DoWork;
            bg.ProgressChanged += worker_ProgressChanged;

            bg.RunWorkerAsync();
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            for (int i = 0; i < 100; i++)
            {
                (sender as BackgroundWorker).ReportProgress(i);
                Thread.Sleep(100);
            }
        }

        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // ProgressChanged is raised on the UI thread that started the worker, so the progress
            // bar can be set here directly.
            pbStatus.Value = e.ProgressPercentage;
        }

    }
}
