/*
 * Loads and saves a store's limited settings: opening and closing times, delivery time and
 * distance, the active flag and who last changed them. The store id comes from the "UserData" JSON
 * kept in application properties after sign-in. The constructor starts a load for that store, and
 * its result is copied into a private UpdateShopDetailsLimitedMessage that every bindable property
 * reads and writes. UpdateShopDetailsLimited then builds a new message from those properties and
 * sends it, and on success shows a confirmation and makes a fresh MainPage the root.
 */
using sydeNo.Mobile.Models;
using sydeNo.Mobile.Views;
using Newtonsoft.Json;
using Plugin.Connectivity;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace sydeNo.Mobile.ViewModels
{
    public class EditShopDetailsViewModel : BaseViewModel
    {
        /// <summary>
        /// Each property below only forwards to the matching member of sDetailsLimitedMsg and
        /// raises a change notification, so the held message is the single store of the edited
        /// values.
        /// </summary>
        public long StoreId
        {
            get
            {
                return sDetailsLimitedMsg.StoreId;
            }
            set
            {
                sDetailsLimitedMsg.StoreId = value;
                OnPropertyChanged(nameof(StoreId));
            }
        }

        public TimeSpan StoreTimingsFrom
        {
            get
            {
                return sDetailsLimitedMsg.StoreTimingsFrom;
            }
            set
            {
                sDetailsLimitedMsg.StoreTimingsFrom = value;
                OnPropertyChanged(nameof(StoreTimingsFrom));
            }
        }
        public TimeSpan StoreTimingsTo
        {
            get
            {
                return sDetailsLimitedMsg.StoreTimingsTo;
            }
            set
            {
                sDetailsLimitedMsg.StoreTimingsTo = value;
                OnPropertyChanged(nameof(StoreTimingsTo));
            }
        }
        public byte DeliveryTime
        {
            get
            {
                return sDetailsLimitedMsg.DeliveryTime;
            }
            set
            {
                sDetailsLimitedMsg.DeliveryTime = value;
                OnPropertyChanged(nameof(DeliveryTime));
            }
        }
        public double DeliveryDistance
        {
            get
            {
                return sDetailsLimitedMsg.DeliveryDistance;
            }
            set
            {
                sDetailsLimitedMsg.DeliveryDistance = value;
                OnPropertyChanged(nameof(DeliveryDistance));
            }
        }
        public bool IsActive
        {
            get
            {
                return sDetailsLimitedMsg.IsActive;
            }
            set
            {
                sDetailsLimitedMsg.IsActive = value;
                OnPropertyChanged(nameof(IsActive));
            }
        }
        public string ModifiedBy
        {
            get
            {
                return sDetailsLimitedMsg.ModifiedBy;
            }
            set
            {
                sDetailsLimitedMsg.ModifiedBy = value;
                OnPropertyChanged(nameof(ModifiedBy));
            }
        }

        /// <summary>
        /// Created by its initializer before the constructor body runs, so the properties never see
        /// a null message; its values stay at their defaults until a load succeeds.
        /// </summary>
        UpdateShopDetailsLimitedMessage sDetailsLimitedMsg = new UpdateShopDetailsLimitedMessage();

        public EditShopDetailsViewModel()
        {
            // The load task is started but not awaited, so the constructor returns at once and the
            // fields fill in later through the property setters; exceptions inside the method are
            // caught there and shown as alerts.
            Task.FromResult(GetLimitedShopDetailsByStoreId());
        }

        public async Task GetLimitedShopDetailsByStoreId()
        {
            try
            {
                // The busy check sits inside the try, so an early return here still runs the
                // finally block and sets IsBusy to false.
                if (IsBusy)
                    return;
                IsBusy = true;

                // Reads the signed-in user stored as JSON by the sign-in flow; without that key
                // the user is null and only an alert is shown.
                var userData = Application.Current.Properties.ContainsKey("UserData") ? JsonConvert.DeserializeObject<UserData>(Application.Current.Properties["UserData"].ToString()) : null;

                if (userData == null)
                {
                    await Application.Current.MainPage.DisplayAlert("Alert!", "Sorry. We're experiencing some difficulties. Please try again later. 😊", "Ok");
                    return;
                }

                var result = await identityService.GetLimitedShopDetailsByStoreId(Convert.ToInt64(userData.StoreId));

                // Values are copied through the setters rather than by replacing
                // sDetailsLimitedMsg, so each change raises its own notification for the bound
                // controls.
                if (result != null)
                {
                    StoreId = result.StoreId;
                    StoreTimingsFrom = result.StoreTimingsFrom;
                    StoreTimingsTo = result.StoreTimingsTo;
                    DeliveryDistance = result.DeliveryDistance;
                    DeliveryTime = result.DeliveryTime;
                    IsActive = result.IsActive;
                    ModifiedBy = result.ModifiedBy;
                }
                else
                    await Application.Current.MainPage.DisplayAlert("Alert!", "Sorry. We're experiencing some difficulties. Please try again later. 😊", "Ok");
            }
            catch (ApplicationException aex)
            {
                if (!string.IsNullOrWhiteSpace(aex.Message))
                    await Application.Current.MainPage.DisplayAlert("Alert!", aex.Message, "Ok");
                else
                    await Application.Current.MainPage.DisplayAlert("Alert!", "Sorry. We're experiencing some difficulties. Please try again later. 😊", "Ok");
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Alert!", "Sorry. We're experiencing some difficulties. Please try again later. 😊", "Ok");
            }
            finally
            {
                IsBusy = false;
            }
        }

        public async Task UpdateShopDetailsLimited()
        {
            try
            {
                if (IsBusy)
                    return;
                IsBusy = true;

                var userData = Application.Current.Properties.ContainsKey("UserData") ? JsonConvert.DeserializeObject<UserData>(Application.Current.Properties["UserData"].ToString()) : null;

                if (userData == null)
                {
                    await Application.Current.MainPage.DisplayAlert("Alert!", "Sorry. We're experiencing some difficulties. Please try again later. 😊", "Ok");
                    return;
                }

                // A new message is built from the current property values instead of sending the
                // held one, and ModifiedBy is always replaced: with a stored StoreId of 42 it
                // becomes "Store Id 42", whatever value was loaded.
                var updateShopDetailsLimitedMsg = new UpdateShopDetailsLimitedMessage()
                {
                    StoreId = this.StoreId,
                    StoreTimingsFrom = this.StoreTimingsFrom,
                    StoreTimingsTo = this.StoreTimingsTo,
                    DeliveryDistance = this.DeliveryDistance,
                    DeliveryTime = this.DeliveryTime,
                    IsActive = this.IsActive,
                    ModifiedBy = "Store Id " + userData.StoreId
                };

                await identityService.UpdateShopDetailsLimited(updateShopDetailsLimitedMsg);

                // The success alert is awaited first, then MainPage is replaced with a new
                // NavigationPage, dropping the edit page and anything below it; if the service
                // call throws, neither step happens and the user stays on the edit page.
                await Application.Current.MainPage.DisplayAlert("Alert!", "Updated Successfully!", "Ok");
                Application.Current.MainPage = new NavigationPage(new MainPage());
            }
            catch (ApplicationException aex)
            {
                if (!string.IsNullOrWhiteSpace(aex.Message))
                    await Application.Current.MainPage.DisplayAlert("Alert!", aex.Message, "Ok");
                else
                    await Application.Current.MainPage.DisplayAlert("Alert!", "Sorry. We're experiencing some difficulties. Please try again later. 😊", "Ok");
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Alert!", "Sorry. We're experiencing some difficulties. Please try again later. 😊", "Ok");
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
