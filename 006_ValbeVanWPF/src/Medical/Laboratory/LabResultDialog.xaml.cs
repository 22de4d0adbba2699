using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Repository;

namespace ValbeVan.WPF.Medical.Laboratory
{
    public partial class LabResultDialog : ModernDialog
    {
        private readonly Repository.Medical _medRep;
        private List<TestResultModel> _testResults;

        public LabResultDialog(Repository.Medical medRep, List<TestResultModel> testResults)
        {
            InitializeComponent();
            _medRep = medRep;
            _testResults = testResults;

            Buttons = new []
            {
                new Button
                {
                    Content = "Submit", 
                    IsDefault=true
                }, 
                CancelButton
            };
            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// Built on each read. First() throws if the test result list is empty, and that happens
        /// before Save in Submit_Click.
        /// </summary>
        private LabResult Model
        {
            get
            {
                // The result Id is taken from the first item's TestId, and only the items of that
                // test are added; their ResultId is that TestId.
                var result = new LabResult
                {
                    Id = _testResults.First().TestId,
                    Sample = txtSample.Text,
                    LabNo = txtLabNo.Text,
                    Request = txtRequest.Text,
                    Details = txtDetails.Text,
                    Date = Shared.Now,
                    Completed = true
                };
                // This assumes a new LabResult creates its LabResultItems list; a null list would
                // throw here.
                result.LabResultItems.AddRange(_testResults.Where(x => x.TestId == result.Id).Select(x => new LabResultItem
                {
                    ReferenceId = x.ReferenceId,
                    ResultId = x.TestId,
                    Value = x.Value
                }));
                return result;
            }
        }

        void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // All missing fields are collected so one alert lists every problem, one per line.
                var message = new List<string>();
                if (string.IsNullOrEmpty(txtLabNo.Text.Trim()))
                    message.Add("Please enter a valid lab number");
                if (string.IsNullOrEmpty(txtSample.Text.Trim()))
                    message.Add("Please enter a valid sample");
                if (string.IsNullOrEmpty(txtRequest.Text.Trim()))
                    message.Add("Please enter a valid request");

                if (message.Any())
                    throw new InvalidOperationException(string.Join(Environment.NewLine, message));
                
                // Save runs before DialogResult is set, once for each test in the cart, and a saved
                // test's items leave the list. If Save throws, the dialog stays open with the tests
                // not yet saved and the message is shown.
                do
                {
                    var result = Model;
                    _medRep.Save(result);
                    _testResults = _testResults.Where(x => x.TestId != result.Id).ToList();
                } while (_testResults.Any());
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
