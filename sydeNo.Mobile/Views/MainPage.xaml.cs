/*
 * Builds the side menu of a master-detail page, fills the sidebar header from user data stored as
 * JSON in the application properties, and handles menu taps. Choosing an entry either pushes a
 * page onto the current main page's navigation stack and closes the drawer, or logs out by
 * clearing and saving the stored properties and replacing the main page with a new navigation
 * page.
 */
using sydeNo.Mobile.Models;
using sydeNo.Mobile.Views.Auth;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace sydeNo.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : MasterDetailPage
    {
        public UserData UserData = new UserData();
        List<MenuItems> menuItems { get; set; }

        ViewModels.MainPageViewModel mainPageViewModel;
        public MainPage()
        {
            InitializeComponent();
            BindingContext = mainPageViewModel = new ViewModels.MainPageViewModel();
            // When the "UserData" key is absent, userData stays null and the sidebar labels keep
            // their values from the XAML.
            var userData = Application.Current.Properties.ContainsKey("UserData") ? JsonConvert.DeserializeObject<UserData>(Application.Current.Properties["UserData"] as string) : null;
            if (userData != null)
            {
                SideBarPhoneNumber.Text = userData.PhoneNumber;
                SideBarShopName.Text = userData.StoreName;
                // A null Address2 concatenates as an empty string, leaving a trailing space after
                // Address1.
                SideBarAddress.Text = userData.Address1 + " " + userData.Address2;
            }
            LoadMenuList();
        }

        void LoadMenuList()
        {
            // Each Id must match one of the string comparisons in SideMenuList_ItemSelected, or
            // tapping that entry does nothing.
            menuItems = new List<MenuItems>
            {
                new MenuItems { Id = "ViewMyItems", ItemName = "View My Items", ItemIcon = "Category.png" },
                new MenuItems { Id = "EditShop", ItemName = "Edit Shop Details", ItemIcon="writing.png" },
                new MenuItems { Id = "LogOut",ItemName="Logout",ItemIcon="exit.png"}
            };
            SideMenuList.ItemsSource = menuItems;
        }
        async void SideMenuList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var selectedItem = e.SelectedItem as MenuItems;
            try
            {
                if (selectedItem.Id == ("ViewMyItems"))
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new MyItemsPage());
                    // On Android the drawer closes 100 ms after the push completes; other
                    // platforms close it at once.
                    if (Device.RuntimePlatform == "Android")
                    {
                        await System.Threading.Tasks.Task.Delay(100);
                    }
                    IsPresented = false;
                }
                if (selectedItem.Id == ("EditShop"))
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new EditShopDetailsPage());
                    if (Device.RuntimePlatform == "Android")
                    {
                        await System.Threading.Tasks.Task.Delay(100);
                    }
                    IsPresented = false;
                }
                // Logout does not set IsPresented, because the whole main page is replaced.
                if (selectedItem.Id == ("LogOut"))
                {
                    Application.Current.Properties.Clear();
                    await Application.Current.SavePropertiesAsync();
                    Application.Current.MainPage = new NavigationPage(new EnterMobileNumberPage());
                }
            }
            catch (Exception )
            {
            }
            finally
            {
                // Clearing the selection lets the same entry be tapped again, and it runs whether
                // or not the branch above threw.
                SideMenuList.SelectedItem = null;
            }
        }
    }
}
