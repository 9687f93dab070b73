/*
 * Lets the user pick a catalog image for one quantity item. The constructor binds the shared
 * NewItemViewModel and keeps that item's temporary id. Selecting a list entry copies its image URL
 * onto each model with that id, then returns to the previous page.
 */
using sydeNo.Mobile.Models;
using sydeNo.Mobile.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace sydeNo.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectCatalogImagePage : ContentPage
    {
        public NewItemViewModel NewItemViewModel { get; set; }
        private Guid MyQuantityItemModelTempId { get; set; }

        public SelectCatalogImagePage(NewItemViewModel newItemViewModel, Guid myQuantityItemModelTempId, string quantity)
        {
            InitializeComponent();

            BindingContext = NewItemViewModel = newItemViewModel;
            MyQuantityItemModelTempId = myQuantityItemModelTempId;
            this.Title = "Select " + quantity + "'s Image";
        }

        public void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as CatalogImagesDto;
            // This is null when the selection is cleared or the entry isn't a CatalogImagesDto,
            // and nothing changes then.
            if (item == null)
                return;

            foreach (var model in NewItemViewModel.MyQuantityItemsModels)
            {
                if (model.TempId == MyQuantityItemModelTempId)
                {
                    model.PictureUri = item.ImageUrl;
                }
            }

            // The page pops even when no model matched.
            Navigation.PopAsync();
        }
    }
}
