/*
 * A page for picking a quantity for one row: it uses the caller's view model as binding context
 * and reruns the quantity search as the text changes, then on selection writes the chosen name to
 * the matching row and returns to the previous page.
 */
using sydeNo.Mobile.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace sydeNo.Mobile.Views
{
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class SelectQuantity : ContentPage
    {
        NewItemViewModel newItemViewModel;
        MyQuantityItemsModel MyQuantityItemsModel;
        public SelectQuantity(NewItemViewModel _newItemViewModel, MyQuantityItemsModel myQuantityItemsModel)
        {
            InitializeComponent();
            this.BindingContext = newItemViewModel = _newItemViewModel;
            MyQuantityItemsModel = myQuantityItemsModel;
            // Called once when the page is built, before the search bar has raised any text
            // change.
            newItemViewModel.SearchQuantities(null);
        }

        void SearchBar_TextChanged(System.Object sender, System.EventArgs e)
        {
            var searchBar = (SearchBar)sender;
            newItemViewModel.SearchQuantities(searchBar.Text);
        }
        void QuantityList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as Models.QuantityList;
            // A cleared selection arrives as null; it is ignored, and the page stays open.
            if (item == null)
                return;
            foreach (var myQuantityItemsModel in newItemViewModel.MyQuantityItemsModels)
            {
                // Rows are matched by TempId, not by reference, so every row sharing that id gets
                // the name.
                if (myQuantityItemsModel.TempId == MyQuantityItemsModel.TempId)
                {
                    myQuantityItemsModel.Quantity = item.Name;
                }
            }
            // Not awaited, so the handler returns before the pop finishes.
            Navigation.PopAsync();
        }
    }
}
