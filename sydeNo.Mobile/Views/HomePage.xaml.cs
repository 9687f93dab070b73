/*
 * Shows the user's current or past orders, loaded through an OrderViewModel that is also the
 * page's binding context. The two tab buttons switch which list is visible and set two flags, so
 * OnAppearing reloads only the list the user last chose. Pull-to-refresh waits for the matching
 * load before ending the refresh indicator. Selecting an order opens its detail page by order
 * number, and the add button opens NewItemPage with one blank quantity row.
 */
using sydeNo.Mobile.Models;
using sydeNo.Mobile.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace sydeNo.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        private OrderViewModel orderViewModel { get; set; }

        /// <summary>
        /// After any tab click exactly one of these flags is true; the constructor starts on
        /// current orders.
        /// </summary>
        private bool isCurrentOrderTapped;

        private bool isPastOrderTapped;


        public HomePage()
        {
            isCurrentOrderTapped = true;

            InitializeComponent();

            // The same instance is kept in orderViewModel so that handlers load data into the
            // object the XAML binds to.
            BindingContext = orderViewModel = new OrderViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (isCurrentOrderTapped)
                {
                // The load is started but not awaited, so the page can appear before the data
                // arrives.
                _ = Task.FromResult(orderViewModel.GetCurrentOrdersLimited());
            }

            if (isPastOrderTapped)
            {
                _ = Task.FromResult(orderViewModel.GetPastOrdersLimitedDto());
            }
        }

        private async void AddItemClicked(object sender, EventArgs e)
        {
            // A fresh TempId and empty strings give the new item page a single blank row to fill
            // in.
            var myQuantityItemsModel = new MyQuantityItemsModel
            {
                TempId = Guid.NewGuid(),
                PictureUri = "https://storage.example/catalog-images-dev/NoCatalogImage.png?sp=rl&sig=YOUR_SAS_SIGNATURE",
                Quantity = "",
                MRP = "",
                SellingPrice = "",
                AvailableStock = "",
                RestockThreshold = "",
                IsAvailable = true
            };
            var myQuantityItemsModelList = new List<MyQuantityItemsModel>
            {
                myQuantityItemsModel
            };
            var newItemPageViewModel = new NewItemViewModel
            {
                Title = "Add New Item",
                SubmitBtnName = "Next",
                IsAvailable = true,
                IsValid = false,
                MyQuantityItemsModels = new ObservableCollection<MyQuantityItemsModel>(myQuantityItemsModelList)
            };
    
            await Navigation.PushAsync(new NewItemPage(newItemPageViewModel));
        }

        private void CurrentOrderBtn_Clicked(object sender, EventArgs e)
        {
            // Hiding the other list and resetting its button colour before showing this one leaves
            // one visible list and one highlighted button.
            PastOrders.IsVisible = false;
            PastOrderBtn.TextColor = Color.FromHex("#1f1f1f");


            CurrentOrders.IsVisible = true;
            CurrentOrderBtn.TextColor = Color.FromHex("#39cbb1");

            isCurrentOrderTapped = true;
            isPastOrderTapped = false;
            _ = Task.FromResult(orderViewModel.GetCurrentOrdersLimited());
        }

        private async void CurrentOrders_Refreshing(object sender, EventArgs e)
        {
            await orderViewModel.GetCurrentOrdersLimited();
            // EndRefresh runs only after the await, so the indicator stays until current orders
            // have reloaded.
            CurrentOrders.EndRefresh();
        }

        private void CurrentOrders_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

            // Clearing the selection below raises this event again with null, which this type
            // check skips.
            if (e.SelectedItem is CurrentOrdersLimitedDto order) //if not null
            {

                Navigation.PushAsync(new CurrentOrderDetailPage(order.OrderNumber));
            }

            //Deselect Item
            CurrentOrders.SelectedItem = null;
        }


        private void PastOrderBtn_Clicked(object sender, EventArgs e)
        {
            CurrentOrders.IsVisible = false;
            CurrentOrderBtn.TextColor = Color.FromHex("#1f1f1f");


            PastOrders.IsVisible = true;
            PastOrderBtn.TextColor = Color.FromHex("#39cbb1");

            isCurrentOrderTapped = false;
            isPastOrderTapped = true;

            // Mirrors the current-orders tab, loading past orders without waiting.
            _ = Task.FromResult(orderViewModel.GetPastOrdersLimitedDto());
        }

        private async void PastOrders_Refreshing(object sender, EventArgs e)
        {
            await orderViewModel.GetPastOrdersLimitedDto();
            // As with current orders, the indicator ends only after the past orders have reloaded.
            PastOrders.EndRefresh();
        }

        private void PastOrders_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem is PastOrdersLimitedDto order) //if not null
            {

               // Setting SelectedItem to null afterwards lets the same past order be tapped again.
               Navigation.PushAsync(new PastOrderDetailPage(order.OrderNumber));
            }

            //Deselect Item
            PastOrders.SelectedItem = null;
        }
    }
}
