/*
 * Runs the one-time-password screen: it binds the OTP data passed in, lets the user type a code or
 * receive one through the SmsRecieved message, and sends it to the auth view model for checking.
 * An incoming code is written into the entry box, which fires the text-changed handler that
 * recolours the submit button. A countdown started at construction, and again on each resend,
 * hides the resend button until it runs out.
 */
using sydeNo.Mobile.Models;
using sydeNo.Mobile.Shared;
using sydeNo.Mobile.Shared.Contract;
using sydeNo.Mobile.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace sydeNo.Mobile.Views.Auth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnterOtpPage : ContentPage
    {
        /// <summary>
        /// Replaced in the constructor by the caller's object, so submit and resend both work on
        /// that same instance.
        /// </summary>
        OtpDto _OtpDto = new OtpDto();
        AuthViewModel authViewModel = new AuthViewModel();

        /// <summary>
        /// Countdown state: MaxSeconds drops by one each second and is compared against
        /// CurrentTimer as a floor; ResendOtpToggle resets both.
        /// </summary>
        int MaxSeconds;
        int CurrentTimer;

        public EnterOtpPage(OtpDto otpDto)
        {
            InitializeComponent();
            SubscribeAutoOtp();
            ResendOtpToggle();

            authViewModel = new AuthViewModel();
            BtnSubmit.BackgroundColor = Color.FromHex(ColorSettings.ButtonDisable);
            BindingContext = _OtpDto = otpDto;
        }

        private void SubscribeAutoOtp()
        {
            Utilities.Subscribe<string>(this, Events.SmsRecieved, (code) =>
            {
                if (string.IsNullOrEmpty(code))
                {
                    return;
                }
                else
                {
                    TxtEnterOtp.Text = code;
                }
            });
        }

        private void EnterOtpTextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(TxtEnterOtp.Text))
            {
                return;
            }

            if (TxtEnterOtp.Text.Length == 6)
            {
                BtnSubmit.BackgroundColor = Color.FromHex(ColorSettings.ButtonEnable);
            }
            else
            {
                BtnSubmit.BackgroundColor = Color.FromHex(ColorSettings.ButtonDisable);
            }
        }

        private async void BtnSubmitClicked(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(TxtEnterOtp.Text))
                {
                    return;
                }
                BtnSubmit.IsEnabled = false;
                if (TxtEnterOtp.Text.Length == 6)
                {
                    // Convert.ToInt32 throws on non-numeric text, which lands in the catch block
                    // and shows the alert.
                    _OtpDto.OneTimePassword = Convert.ToInt32(TxtEnterOtp.Text);

                    await authViewModel.VerifyMobileAndOtp(_OtpDto);
                }
            }
            catch (Exception)
            {
                await DisplayAlert("Alert!", "Sorry. We're experiencing some difficulties. Please try again later. 😊", "Ok");
            }
            finally
            {
                // The finally block also runs after the early empty-text return, so the button
                // ends up enabled in every case.
                BtnSubmit.IsEnabled = true;
            }
        }

        private void BackArrow_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        private async void ResendBtn_Clicked(object sender, EventArgs e)
        {
            // Restarts the countdown before asking for a new code, so the resend button stays
            // hidden while the request runs.
            ResendOtpToggle();
            await authViewModel.VerifyMobile(_OtpDto, false);
        }

        private void ResendOtpToggle()
        {
            MaxSeconds = 120;
            CurrentTimer = 0;
            ResendBtn.IsVisible = false;
            lbl_Resend_Otp.IsVisible = true;

            OtpTimeCounter();
        }

        private void OtpTimeCounter()
        {
            // Device.StartTimer keeps calling EnableResendButton every second until it returns
            // false.
            Device.StartTimer(TimeSpan.FromSeconds(1), EnableResendButton);
        }

        private bool EnableResendButton()
        {
            MaxSeconds--;
            // Starting from 120, the first tick shows 119 and the 120th shows 0. On the 121st tick
            // MaxSeconds is -1, so the resend button reappears and the timer stops.
            if (CurrentTimer <= MaxSeconds)
            {
                lbl_Resend_Otp.Text = "Resend OTP in " + MaxSeconds.ToString();
                return true;
            }
            else
            {
                ResendBtn.IsVisible = true;
                lbl_Resend_Otp.IsVisible = false;
                return false;
            }
        }
    }
}
