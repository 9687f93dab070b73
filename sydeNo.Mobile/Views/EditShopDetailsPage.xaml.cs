/*
 * Code-behind for a shop-details page: it creates its own view model, sets it as the binding
 * context, shows the shop's open or closed state in a label, and hands updates to the view model
 * when the button is clicked.
 */
using sydeNo.Mobile.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace sydeNo.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditShopDetailsPage : ContentPage
    {
        EditShopDetailsViewModel editShopDetailsViewModel;
        public EditShopDetailsPage()
        {
            InitializeComponent();

           // One instance serves as both the binding context and the field the handlers read, so
           // both see the same state.
           BindingContext= editShopDetailsViewModel = new EditShopDetailsViewModel();
            // Only the closed case is set here; otherwise the label keeps its initial text.
            if(!editShopDetailsViewModel.IsActive)
            {
                lblIsShopActive.Text = "Shop Closed";
                lblIsShopActive.TextColor = Color.Red;
            }
            
        }
        void IsShopActiveSwitchToggled(System.Object sender, Xamarin.Forms.ToggledEventArgs e)
        {
            // Reads IsActive rather than the event's value, so the label follows the view model.
            if(editShopDetailsViewModel.IsActive)
            {
                lblIsShopActive.Text = "Shop Open";
                lblIsShopActive.TextColor = Color.FromHex("#39cbb1");
            }
            else
            {
                lblIsShopActive.Text = "Shop Closed";
                lblIsShopActive.TextColor = Color.Red;
            }
        }
        async void UpdateButtonClicked(System.Object sender, System.EventArgs e)
        {
            await editShopDetailsViewModel.UpdateShopDetailsLimited();
        }
    }
}
