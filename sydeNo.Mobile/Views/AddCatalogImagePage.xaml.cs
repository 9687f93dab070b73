/*
 * Page that binds to a shared NewItemViewModel, starts loading catalog images when built, opens
 * SelectCatalogImagePage for a row's button, and passes saving to the view model's AddCatalog.
 */
using sydeNo.Mobile.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace sydeNo.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddCatalogImagePage : ContentPage
    {
        NewItemViewModel NewItemViewModel { get; set; }
        public AddCatalogImagePage(NewItemViewModel newItemViewModel)
        {
            InitializeComponent();

            BindingContext = NewItemViewModel = newItemViewModel;

            // The load is called here, but its result is wrapped without being awaited, so the
            // constructor does not wait for the images.
            Task.FromResult(NewItemViewModel.GetCatalogImagesByProductName());
        }

        public async void OnClickSelectImage(object sender, EventArgs e)
        {
            if (IsBusy)
                return;

            // A null list means no images were loaded, so the user is told rather than sent on.
            if (NewItemViewModel.CatalogImagesList == null)
            {
                await DisplayAlert("Alert!", "No Images Found!", "Ok");
                return;
            }

            // Each row's button takes its row item as binding context; the cast throws if that is
            // not a MyQuantityItemsModel.
            var _item = (MyQuantityItemsModel)((Button)sender).BindingContext;

            if (_item != null)
            {
                await Navigation.PushAsync(new SelectCatalogImagePage(NewItemViewModel, _item.TempId, _item.Quantity));
            }


        }

        public void OnClickSaveBtn(object sender, EventArgs e)
        {
            Task.FromResult(NewItemViewModel.AddCatalog());
           
        }

        public void OnClickUploadImage(object sender, EventArgs e)
        {
            DisplayAlert("Alert!","Not Yet Implemented","Ok");
        }
    }
}
