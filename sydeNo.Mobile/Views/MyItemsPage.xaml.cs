/*
 * Shows the signed-in store's catalog items and lets the user search, refresh, edit or toggle
 * their availability. The constructor reads the saved user data, stored as JSON in the application
 * properties, and builds a MyItemsViewModel for its store id; every handler then works through
 * that view model. Selecting an item copies it into a NewItemViewModel and opens NewItemPage.
 * Availability toggles reach the view model only after the page has appeared.
 */
using sydeNo.Mobile.Models;
using sydeNo.Mobile.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace sydeNo.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyItemsPage : ContentPage
    {
        private MyItemsViewModel myItemsViewModel;

        /// <summary>
        /// Replaced in the constructor; null when no "UserData" property is saved.
        /// </summary>
        private UserData userData = new UserData();

        /// <summary>
        /// Set in OnAppearing and never cleared, so only toggles raised before the page first
        /// appears, such as from initial binding, are ignored.
        /// </summary>
        private bool IsPageLoadedCompletly;

        public MyItemsPage()
        {
            InitializeComponent();
            userData = Application.Current.Properties.ContainsKey("UserData") ? JsonConvert.DeserializeObject<UserData>((string)Application.Current.Properties["UserData"]) : null;
            // Without user data no view model is created or bound, and the search handler hides
            // the list instead.
            if (userData == null) { return; }
            BindingContext = myItemsViewModel = new MyItemsViewModel(Convert.ToInt64(userData.StoreId));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            IsPageLoadedCompletly = true;
        }

        private void SearchBarTextChanged(object sender, EventArgs e)
        {
            SearchBar searchBar = (SearchBar)sender;
            if (myItemsViewModel == null)
            {
                CatalogList.IsVisible = false;
                return;
            }

            myItemsViewModel.SearchMyCatalog(searchBar.Text);
        }

        private void RefreshCatalogList(object sender, EventArgs e)
        {
            SearchBar.Text = null;
            // The reload's result is wrapped, not awaited, so EndRefresh runs as soon as the call
            // returns.
            Task.FromResult(myItemsViewModel.GetCatalogsByStoreId(Convert.ToInt64(userData.StoreId)));
            CatalogList.EndRefresh();
        }

        private void CatalogListItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                var _item = e.SelectedItem as Catalog;
                if (_item == null) { return; }

                // Each variant gets a fresh TempId, and its numeric fields become strings for the
                // edit form.
                ObservableCollection<MyQuantityItemsModel> myQuantityItemsModels = new ObservableCollection<MyQuantityItemsModel>();
                foreach (QuantityItemsModel item in _item.QuantityItems)
                {
                    MyQuantityItemsModel myQuantityItemsModel = new MyQuantityItemsModel()
                    {
                        TempId = Guid.NewGuid(),
                        Quantity = item.Quantity,
                        MRP = item.MRP.ToString(),
                        SellingPrice = item.SellingPrice.ToString(),
                        AvailableStock = item.AvailableStock.ToString(),
                        RestockThreshold = item.RestockThreshold.ToString(),
                        IsAvailable = item.IsAvailable,
                        PictureUri = item.PictureUri
                    };
                    myQuantityItemsModels.Add(myQuantityItemsModel);
                }
                // The variant list height scales with the count: three variants give three times
                // VariantHeight.
                var newItemViewModel = new NewItemViewModel()
                {
                    Title = $"Edit {_item.Name}",
                    SubmitBtnName = "Update",
                    QDListHeight = NewItemViewModel.VariantHeight * myQuantityItemsModels.Count,
                    Id = _item.Id,
                    ProductName = _item.Name,
                    Catagory = _item.Type,
                    Tax = _item.Tax,
                    Description = _item.Description,
                    IsAvailable = _item.IsAvailable,
                    IsValid = _item.IsValid,
                    MyQuantityItemsModels = myQuantityItemsModels
                };

                // Clearing the selection lets the same row be tapped again; the repeat event
                // carries a null item and returns early.
                CatalogList.SelectedItem = null;
                Navigation.PushAsync(new NewItemPage(newItemViewModel));
            }
            catch (Exception)
            {
                DisplayAlert("Alert!", "Sorry. We're experiencing some difficulties. Please try again later. 😊", "Ok");
            }
        }

        private void IsAvailableToggled(object sender, ToggledEventArgs e)
        {
            // Each row's switch is bound to that row's Catalog.
            Catalog _item = (Catalog)((Switch)sender).BindingContext;
            if (_item == null) { return; }
            try
            {
                // Before the page has appeared, a completed task is produced instead of sending an
                // update.
                _ = IsPageLoadedCompletly ? myItemsViewModel.UpdateMyCatalog(_item) : Task.FromResult(_item);
            }
            catch (Exception)
            {
                DisplayAlert("Alert", "Sorry. We're experiencing some difficulties. Please try again later. 😊", "Ok");
            }
        }
    }
}
