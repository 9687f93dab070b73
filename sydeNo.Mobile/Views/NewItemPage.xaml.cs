/*
 * Code-behind for a Xamarin.Forms page that edits an item through one shared NewItemViewModel.
 * That view model is the page's binding context and is also handed to the category and quantity
 * pages it pushes, so their choices land in the same object. Button handlers send variant add,
 * delete and save requests on to the view model.
 */
using sydeNo.Mobile.ViewModels;
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace sydeNo.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewItemPage : ContentPage
    {
        NewItemViewModel newItemViewModel;

        public NewItemPage(NewItemViewModel NewItemViewModel)
        {
            InitializeComponent();

            BindingContext = newItemViewModel = NewItemViewModel;
            // A submit label of "Update" means an existing item is being edited, so the
            // non-editable fields are locked before the page is shown.
            if (newItemViewModel.SubmitBtnName == "Update")
            {
                newItemViewModel.DisableNonEditableFields = true;
            }
        }

        void OnClickSelectCatagory(object sender, EventArgs e)
        {
            Navigation.PushAsync(new SelectCatagory(newItemViewModel));
        }
        async void OnClickSelectQuantity(object sender, EventArgs e)
        {
            try
            {
                var button = sender as Button;
                // The variant row comes from the button's CommandParameter; if sender is not a
                // Button, the next line throws and the catch shows the generic alert.
                var myQuantityItemsModel = button.CommandParameter as MyQuantityItemsModel;
                await Navigation.PushAsync(new SelectQuantity(newItemViewModel, myQuantityItemsModel));
            }
            catch (Exception ex)
            {
                await DisplayAlert("Alert", "Sorry. We're experiencing some difficulties. Please try again later. 😊", "Ok");
            }
        }

        void OnClickAddNewVariant(object sender, EventArgs e)
        {
            newItemViewModel.AddNewVariant();
        }

        async void OnClickDeleteNewVariant(object sender, EventArgs e)
        {
            try
            {
                var button = sender as Button;
                var myQuantityItemsModel = button.CommandParameter as MyQuantityItemsModel;

                // With no variant attached to the button, nothing is deleted.
                if (myQuantityItemsModel != null)
                {
                    newItemViewModel.DeleteNewVariant(myQuantityItemsModel);
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Alert", "Sorry. We're experiencing some difficulties. Please try again later. 😊", "Ok");
            }
        }

        async void OnClickSaveBtn(object sender, EventArgs e)
        {
            await newItemViewModel.SaveCatalog();
        }
    }
}
