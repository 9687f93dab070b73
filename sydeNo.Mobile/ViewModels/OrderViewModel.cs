/*
 * Loads a store's current or past orders for display and drives an empty-list message whose text
 * and height change together. Both loaders follow the same path: clear the message, raise IsBusy,
 * read the signed-in user's JSON from Application.Current.Properties under "UserData", pass its
 * StoreId to orderService, and wrap the result in a new ObservableCollection. The two loaders
 * share NoOrderFoundLabel and its height, so whichever ran last decides the message. Failures end
 * in an alert, and IsBusy is cleared in finally on every exit.
 */
using sydeNo.Mobile.Models;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace sydeNo.Mobile.ViewModels
{
    public class OrderViewModel : BaseViewModel
    {
        #region "UI control properties"
        private String _noOrderFoundLabel;
        public String NoOrderFoundLabel
        {
            get
            { return _noOrderFoundLabel; }

            set
            {
                _noOrderFoundLabel = value;
                OnPropertyChanged("NoOrderFoundLabel");
            }
        }

        /// <summary>
        /// Height 20 shows the empty-list label and 0 collapses it; in this class it is always set
        /// together with NoOrderFoundLabel, so an empty text takes up no room.
        /// </summary>
        private int _noOrderFoundLabelHeight;

        public int NoOrderFoundLabelHeight
        {
            get { return _noOrderFoundLabelHeight; }
            set
            {
                _noOrderFoundLabelHeight = value;
                OnPropertyChanged("NoOrderFoundLabelHeight");
            }
        }

        #endregion
        #region "Public properties"
        /// <summary>
        /// Replaced whole on each load rather than cleared and refilled, so the setter's change
        /// notification is what refreshes the bound list; it stays null until the first successful
        /// load.
        /// </summary>
        private ObservableCollection<CurrentOrdersLimitedDto> _currentOrdersLimitedDtos;
        public ObservableCollection<CurrentOrdersLimitedDto> currentOrdersLimitedDtos
        {
            get
            { return _currentOrdersLimitedDtos; }

            set
            {
                _currentOrdersLimitedDtos = value;
                OnPropertyChanged("currentOrdersLimitedDtos");
            }
        }
        #endregion
        /// <summary>
        /// Gets all current orders
        /// </summary>
        public async Task GetCurrentOrdersLimited()
        {
            try
            {
                // Reset the message first so a "not found" text left by an earlier call, including
                // one from the past-orders loader, does not show while loading.
                NoOrderFoundLabel = "";
                NoOrderFoundLabelHeight = 0;
                IsBusy = true;
                UserData userData = null;
                // The user record is stored as a JSON string; a missing key leaves userData null,
                // which is handled below with the standard alert.
                if (Application.Current.Properties.ContainsKey("UserData"))
                {
                    userData = JsonConvert.DeserializeObject<UserData>(Application.Current.Properties["UserData"].ToString());
                }
                if (userData == null)
                {
                    await App.Current.MainPage.DisplayAlert("Alert!", "Sorry. We're experiencing some difficulties. Please try again later. 😊", "Ok");
                    return;
                }
                // The conversion of StoreId to a 64-bit number happens inside the try, so if it
                // throws, the generic catch shows the standard alert.
                var currentOrders = await orderService.GetCurrentOrdersLimited(Convert.ToInt64(userData.StoreId));
                currentOrdersLimitedDtos = new ObservableCollection<CurrentOrdersLimitedDto>(currentOrders);
                // Example: zero orders sets the text and a height of 20; one or more orders clears
                // both and hides the label.
                if (currentOrdersLimitedDtos.Count <= 0)
                {
                    NoOrderFoundLabel = "No Current Orders Found!";
                    NoOrderFoundLabelHeight = 20;
                }
                else
                {
                    NoOrderFoundLabel = "";
                    NoOrderFoundLabelHeight = 0;
                }
            }
            catch (ApplicationException aex)
            {
                // An ApplicationException with text is treated as a message for the user and shown
                // as it is; a blank one falls back to the standard apology.
                if (!String.IsNullOrWhiteSpace(aex.Message))
                {
                    await App.Current.MainPage.DisplayAlert("Alert!", aex.Message, "Ok");
                    return;
                }
                else
                {
                    await App.Current.MainPage.DisplayAlert("Alert!", "Sorry. We're experiencing some difficulties. Please try again later. 😊", "Ok");
                    return;
                }
            }
            catch (Exception ex)
            {
                await App.Current.MainPage.DisplayAlert("Alert!", "Sorry. We're experiencing some difficulties. Please try again later. 😊", "Ok");
                return;
            }
            finally
            {
                // Runs after every return path too, including the missing-user alert, so the busy
                // indicator is turned off each time.
                IsBusy = false;
            }
        }
        #region "Public properties"
        /// <summary>
        /// Unlike the current-orders list, this one starts as an empty collection, so bindings see
        /// an empty list rather than null before the first load.
        /// </summary>
        private ObservableCollection<PastOrdersLimitedDto> _pastOrdersLimitedDtos = new ObservableCollection<PastOrdersLimitedDto>();
        public ObservableCollection<PastOrdersLimitedDto> pastOrdersLimitedDtos
        {
            get
            { return _pastOrdersLimitedDtos; }

            set
            {
                _pastOrdersLimitedDtos = value;
                OnPropertyChanged("pastOrdersLimitedDtos");
            }
        }
        #endregion
        /// <summary>
        /// Gets all past orders 
        /// </summary>
        public async Task GetPastOrdersLimitedDto()
        {
            try
            {
                NoOrderFoundLabel = "";
                NoOrderFoundLabelHeight = 0;
                IsBusy = true;
                UserData userData = null;
                if (Application.Current.Properties.ContainsKey("UserData"))
                {
                    userData = JsonConvert.DeserializeObject<UserData>(Application.Current.Properties["UserData"].ToString());
                }
                if (userData == null)
                {
                    await App.Current.MainPage.DisplayAlert("Alert!", "Sorry. We're experiencing some difficulties. Please try again later. 😊", "Ok");
                    return;
                }
                var pastOrders = await orderService.GetPastOrdersLimitedDto(Convert.ToInt64(userData.StoreId));
                pastOrdersLimitedDtos = new ObservableCollection<PastOrdersLimitedDto>(pastOrders);
                // Same empty check as the current-orders loader, with past-order wording.
                if (pastOrdersLimitedDtos.Count <= 0)
                {
                    NoOrderFoundLabel = "No Past Orders Found!";
                    NoOrderFoundLabelHeight = 20;
                }
                else
                {
                    NoOrderFoundLabel = "";
                    NoOrderFoundLabelHeight = 0;
                }
            }
            catch (ApplicationException aex)
            {
                // Same error reporting as the current-orders loader: a non-blank
                // ApplicationException message is shown, anything else gets the standard apology.
                if (!String.IsNullOrWhiteSpace(aex.Message))
                {
                    await App.Current.MainPage.DisplayAlert("Alert!", aex.Message, "Ok");
                    return;
                }
                else
                {
                    await App.Current.MainPage.DisplayAlert("Alert!", "Sorry. We're experiencing some difficulties. Please try again later. 😊", "Ok");
                    return;
                }
            }
            catch (Exception ex)
            {
                await App.Current.MainPage.DisplayAlert("Alert!", "Sorry. We're experiencing some difficulties. Please try again later. 😊", "Ok");
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
