/*
 * A binding converter whose two directions apply the same negation, so a two-way binding
 * round-trips a bool unchanged.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace sydeNo.Mobile.MarkupExtensions
{
    /// <summary>Negates a bool: DisableNonEditableFields gives IsEnabled.</summary>
    public class BooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or any non-bool value counts as false and so converts to true.
            return !(value is bool b && b);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }
    }
}
