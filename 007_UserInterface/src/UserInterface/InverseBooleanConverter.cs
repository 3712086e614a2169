/*
 * Two one-way binding converters: one negates a boolean, and the other maps a count to Visible
 * when it is positive and to Collapsed otherwise.
 */
using System;
using System.Windows.Data;
namespace UserInterface
{
    // This class inverts a Bool value
    [ValueConversion(typeof(bool), typeof(bool))]
    public class InverseBooleanConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A binding whose target property is not bool is rejected, so a Visibility target
            // throws instead of receiving a bool.
            if (targetType != typeof(bool))
            {
                throw new InvalidOperationException("Invalid type, Boolean expected");
            }
            // The unboxing cast needs a bool source, so a null source throws.
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType,
           object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Return Visible if Count > 0, else return Collapsed
    /// </summary>
    public class CollectionEmptyToVisibilityConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Expects a boxed int such as a collection Count. For example, 3 gives Visible, while
            // 0 or a negative value gives Collapsed, which also removes the element from layout.
            if((int)value > 0)
            {
                return System.Windows.Visibility.Visible;
            }
            else
            {
                return System.Windows.Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, 
           object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
