/*
 * One-way binding converter that shortens a string to at most NumberOfChar characters and appends
 * an ellipsis and pencil mark; ConvertBack throws NotSupportedException.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace sydeNo.Mobile.MarkupExtensions
{
    [ContentProperty("NumberOfChar")]
    public class CharactersConverter : IValueConverter
    {
        public int NumberOfChar
        {
            get;set;
        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws for a value that is not a string, and a null becomes empty so
            // Substring has text to work on.
            var text = (string)value ?? string.Empty;
            // The length is clamped to the range 0 to text.Length, so a negative NumberOfChar
            // gives just the suffix. For example, "Hello world" with 5 gives "Hello...✎", and the
            // suffix is added even when nothing was cut.
            return
                text.Substring(0, Math.Max(0, Math.Min(NumberOfChar, text.Length))) + "...✎";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
