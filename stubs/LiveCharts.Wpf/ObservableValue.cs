// Stands in for LiveCharts.Defaults.ObservableValue: a chart value that reports its changes.
using System.ComponentModel;

namespace LiveCharts.Defaults
{
    /// <summary>
    /// Lacks the parameterless constructor of LiveCharts' ObservableValue.
    /// </summary>
    public class ObservableValue : INotifyPropertyChanged
    {
        private double value;

        public ObservableValue(double value)
        {
            this.value = value;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public double Value
        {
            get { return value; }
            set { this.value = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Value")); }
        }
    }
}
