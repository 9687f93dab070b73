/*
 * Declares an Entry subclass whose empty constructor adds nothing beyond the base Xamarin.Forms
 * text entry.
 */
using Xamarin.Forms;

namespace sydeNo.Mobile.MarkupExtensions
{
    public class AutoFillControl : Entry
    {
        public AutoFillControl()
        {
        }
    }
}
