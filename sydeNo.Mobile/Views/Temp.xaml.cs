/*
 * An empty page that only loads its XAML layout when constructed.
 */
using Xamarin.Forms;

namespace sydeNo.Mobile.Views
{
    public partial class Temp : ContentPage
    {

        public Temp()
        {
            InitializeComponent();
        }
    }
}
