/*
 * Collects and checks a shop's address during sign-up on a page that shares the caller's
 * SignUpViewModel, so the values entered here stay on that same instance after the page closes.
 */
using sydeNo.Mobile.ViewModels;
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace sydeNo.Mobile.Views.Auth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignupShopAddressDetailsPage : ContentPage
    {
        SignUpViewModel _signUpViewModel;



        public SignupShopAddressDetailsPage(SignUpViewModel signUpViewModel)
        {
            InitializeComponent();
            
            _signUpViewModel = signUpViewModel;
            BindingContext = signUpViewModel;
            // Runs after BindingContext is assigned, so the page is already bound to the view
            // model when it does its work.
            _signUpViewModel.DefaultLocation();


        }

        public async void OnBtnClickSave(object sender, EventArgs e)
        {
            // Requires one or more ASCII digits and nothing else: "560001" matches, but "56 001"
            // and "56-001" do not.
            string pattern = @"^[0-9]+$";

            if (
                !string.IsNullOrWhiteSpace(_signUpViewModel.MapLocation)
                && !string.IsNullOrWhiteSpace(_signUpViewModel.Address1)
                && !string.IsNullOrWhiteSpace(_signUpViewModel.Address2)
                && !string.IsNullOrWhiteSpace(_signUpViewModel.City)
                && !string.IsNullOrWhiteSpace(_signUpViewModel.State)
                && !string.IsNullOrWhiteSpace(_signUpViewModel.PinCode)
                )
            {
                // PinCode is known to be non-blank here, so the regex never sees null.
                if (!Regex.IsMatch(_signUpViewModel.PinCode, pattern))
                {
                    await this.DisplayAlert("Alert!", " Your pin code is not valid ", "Ok");
                    return;
                }
                // Closes the page without handing anything back; the caller reads the fields from
                // the shared view model.
                await Navigation.PopAsync();
            } else
            {
                // Shown when any of the six fields, including MapLocation, is null, empty or
                // whitespace.
                await this.DisplayAlert("Alert!", "Please fill all mandatory (*) fields.", "Ok");
            }
        }
    }
}
