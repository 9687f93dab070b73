/*
 * Drives the phone-number sign-in flow in two steps. VerifyMobile sends the OtpDto to the identity
 * service and, when called from the number-entry page, pushes EnterOtpPage with the same OtpDto.
 * VerifyMobileAndOtp then sends it again for checking and, on success, stores the returned user as
 * JSON under the "UserData" application property that the other view models read. Both methods
 * share the inherited IsBusy flag as a guard, so a call made while another is running returns at
 * once and does nothing.
 */
using sydeNo.Mobile.Models;
using sydeNo.Mobile.Views;
using sydeNo.Mobile.Views.Auth;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace sydeNo.Mobile.ViewModels
{
    public class AuthViewModel : BaseViewModel
    {
        public AuthViewModel()
        {
        }

        public async Task VerifyMobile(OtpDto otpDto, bool IsFromMobileNumberPage)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                await identityService.VerifyMobile(otpDto);

                if (IsFromMobileNumberPage)
                    await Application.Current.MainPage.Navigation.PushAsync(new EnterOtpPage(otpDto));
            }
            catch (ApplicationException aex)
            {
                // An ApplicationException's own message is shown only when it is non-blank;
                // otherwise the generic apology is used, the same text shown for any other
                // exception.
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


        public async Task VerifyMobileAndOtp(OtpDto otpDto)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                var userData = await identityService.VerifyMobileAndOtp(otpDto);

                // Login counts as successful only when both PhoneNumber and Token are non-blank; a
                // null userData throws here and ends in the generic catch below.
                if (!string.IsNullOrWhiteSpace(userData.PhoneNumber) && !string.IsNullOrWhiteSpace(userData.Token))
                {
                    userData.IsLoggedIn = true;

                    // App instance has a Properties collection for your convenience
                    Application.Current.Properties["UserData"] = JsonConvert.SerializeObject(userData);
                    // Saving before swapping the page means the stored user survives an app
                    // restart; setting MainPage to a new NavigationPage drops the whole sign-in
                    // navigation stack, so Back cannot return to it.
                    await Application.Current.SavePropertiesAsync();
                    Application.Current.MainPage = new NavigationPage(new MainPage());
                }
                else
                    await Application.Current.MainPage.DisplayAlert("Alert!", "Unable to Login! Sorry for the Inconvenience. Please try again later. 😊", "Ok");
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
