/*
 * Supplies the shop image URL for the main page. The constructor reads the signed-in user's store
 * id from the "UserData" JSON in application properties and starts loading the URL without
 * awaiting it. Nothing is loaded when no user is stored.
 */
using sydeNo.Mobile.Models;
using Newtonsoft.Json;
using Plugin.Connectivity;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace sydeNo.Mobile.ViewModels
{
    public class MainPageViewModel: BaseViewModel
    {
        private string _shopImageUrl;
        public string ShopImageUrl
        {
            get
            {
                return _shopImageUrl;
            }
            set
            {
                _shopImageUrl = value;
                OnPropertyChanged(nameof(ShopImageUrl));
            }
        }
        public MainPageViewModel()
        {
            var userdata = Application.Current.Properties.ContainsKey("UserData") ? JsonConvert.DeserializeObject<UserData>(Application.Current.Properties["UserData"].ToString()) : null;
            if(userdata != null)
            {
                Task.FromResult(GetShopImageUrl(Convert.ToInt64(userdata.StoreId)));
            }
        }

        /// <summary>
        /// Unlike the other loaders, it sets IsBusy without checking it first. Any exception is
        /// swallowed silently, so a failed or blank result leaves ShopImageUrl unchanged.
        /// </summary>
        public async Task GetShopImageUrl(long StoreId)
        {
            IsBusy = true; //Spinner
            try
            {
                var shopImageUrl = await identityService.GetShopImageUrl(StoreId);

                if (!string.IsNullOrWhiteSpace(shopImageUrl))
                {
                    ShopImageUrl = shopImageUrl;
                }

            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
