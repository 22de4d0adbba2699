// Stands in for Xceed.Wpf.Toolkit.DateTimePicker: date and time entered as text (read back with Convert.ToDateTime).
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
    public class DateTimePicker : TextBox
    {
    }
}
