/*
 * Category picker page: search text is passed to the shared view model for filtering, and picking
 * an entry stores its name on that same view model before the page closes.
 */
using sydeNo.Mobile.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace sydeNo.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectCatagory : ContentPage
    {
        NewItemViewModel newItemViewModel;
        public SelectCatagory(NewItemViewModel _newItemViewModel)
        {
            InitializeComponent();
            BindingContext = newItemViewModel = _newItemViewModel;

            newItemViewModel.SearchCatagories(null); //call first default value
        }

        private void SearchBar_TextChanged(object sender, EventArgs e)
        {
            SearchBar searchBar = (SearchBar)sender;
            // Runs on every text change with the bar's current text.
            newItemViewModel.SearchCatagories(searchBar.Text);
        }

        private void CatagoryList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            Models.CategoryList category = e.SelectedItem as Models.CategoryList;
            newItemViewModel.Catagory = category.Name;
            // Returns to the previous page, which holds the same view model and so sees the chosen
            // name.
            Navigation.PopAsync();
        }
    }
}
