/*
 * Code-behind for a XAML page showing one order's details: it binds the page to a view model built
 * from the order number and passes button and tap events to it. Both cancel actions ask for a
 * yes/no confirmation first and stop on "No". The call button dials the view model's phone number,
 * and the direction tap opens an address the view model builds.
 */
using sydeNo.Mobile.Models;
using sydeNo.Mobile.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace sydeNo.Mobile.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CurrentOrderDetailPage : ContentPage
	{
        private CurrentOrderDetailViewModel cOrderDetailViewModel { get; set; }
		public CurrentOrderDetailPage(string OrderNumber)
		{
			InitializeComponent();
            // One instance serves as both the binding context and the field the handlers call, so
            // the UI and the handlers share its state.
            BindingContext = cOrderDetailViewModel = new CurrentOrderDetailViewModel(OrderNumber);
		}

		private async void CancelItemButtonClicked(object sender, EventArgs e)
		{
            var accept = await DisplayAlert("Alert!", "Are you sure?", "Yes", "No");
            if (!accept)
            {
                return;
            }
			var button = (Button)sender;
			// The button's binding context is its row's item; if that is not an OrderItemsDto,
			// nothing is cancelled.
			var data = button.BindingContext as OrderItemsDto;
			if (data != null)
            {
				await cOrderDetailViewModel.CancelOrderItem(data.Id);
			}
		}

		private void GenericBtn_Clicked(object sender, EventArgs e)
		{
			Task.FromResult(cOrderDetailViewModel.PerformGenericBtnAction());
		}

		private async void CancelAllBtn_Clicked(object sender, EventArgs e)
		{
            var accept = await DisplayAlert("Alert!", "Are you sure?", "Yes", "No");
            if (!accept)
            {
                return;
            }
            await cOrderDetailViewModel.CancelAllOrder();
        }

        private void CallBtnClicked(object sender, EventArgs e)
        {
            // The "tel:" scheme has the platform open the dialer with this number.
            Launcher.OpenAsync(new Uri("tel:" + cOrderDetailViewModel.UserPhoneNumber));
        }

        private async void GetDirectionTapped(object sender, EventArgs e)
        {
            await Launcher.OpenAsync(new Uri(await cOrderDetailViewModel.BuildGMapAddress()));
        }
    }
}
