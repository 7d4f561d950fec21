/*
 * Multi-binding converter that returns true only when the first two bound values are both true
 * booleans; missing, null or non-boolean values give false instead of an exception.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace WebServiceDesigner.Controls
{
    public class WizardPageNavigationConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try { return ((bool)values[0] && (bool)values[1]); }
            catch { return false; }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
