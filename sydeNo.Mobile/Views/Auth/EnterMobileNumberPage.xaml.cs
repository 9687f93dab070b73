/*
 * Collects a mobile number, tints the login button by whether the entry is exactly ten characters
 * long, and on login passes the number in an OtpDto to the page's AuthViewModel for verification.
 * Sign-up pushes a separate page.
 */
using System;
using sydeNo.Mobile.Models;
using sydeNo.Mobile.Shared;
using sydeNo.Mobile.Shared.Contract;
using sydeNo.Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace sydeNo.Mobile.Views.Auth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnterMobileNumberPage : ContentPage
    {
        /// <summary>
        /// Also set as the BindingContext, so the XAML bindings and the login handler share one
        /// instance.
        /// </summary>
        public AuthViewModel authViewModel = new AuthViewModel();
        public EnterMobileNumberPage()
        {
            InitializeComponent();
            BindingContext = authViewModel;
            BtnLogin.BackgroundColor = Color.FromHex(ColorSettings.ButtonDisable);
        }

        private void MobileNumberTextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(TxtMobileNumber.Text))
            {
                return;
            }

            // Only the colour changes here: ten characters such as 0123456789 give the enabled
            // colour, while 9 or 11 give the disabled one.
            if (TxtMobileNumber.Text.Length == 10)
            {
                BtnLogin.BackgroundColor = Color.FromHex(ColorSettings.ButtonEnable);
            }
            else
            {
                BtnLogin.BackgroundColor = Color.FromHex(ColorSettings.ButtonDisable);
            }
        }

        public async void OnLoginBtnClicked(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(TxtMobileNumber.Text))
            {
                return;
            }

            // Blocks repeat taps while verification is awaited; the button is re-enabled
            // afterwards even when the length isn't ten.
            BtnLogin.IsEnabled = false;
            if (TxtMobileNumber.Text.Length == 10)
            {
                OtpDto otpDto = new OtpDto();
                otpDto.PhoneNumber = TxtMobileNumber.Text;
                // Starts SMS listening before the verification request is sent.
                CommonServices.ListenToSmsRetriever();
                await this.authViewModel.VerifyMobile(otpDto, true);
            }

            BtnLogin.IsEnabled = true;
        }

        public async void OnSignUpBtnClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SignupShopDetailsPage());
        }
    }
}
