/*
 * Shows one past order by loading the page layout, then binding it to a view model built from the
 * order number.
 */
using sydeNo.Mobile.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace sydeNo.Mobile.Views 
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PastOrderDetailPage : ContentPage
    {
        PastOrderDetailViewModel pOrderDetailViewModel { get; set; }

        public PastOrderDetailPage(string OrderNumber)
        {
            InitializeComponent();
            // Set after InitializeComponent so the loaded elements inherit this binding context.
            BindingContext = pOrderDetailViewModel = new PastOrderDetailViewModel(OrderNumber);
        }
    }
}
