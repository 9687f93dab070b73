/*
 * Collects bank details during shop signup, using a sign-up view model passed in from the previous
 * page and handed on to the GST details page. Next requires all three bank fields and a
 * digits-only account number before moving on; Previous returns to the prior page.
 */
using sydeNo.Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Text.RegularExpressions;

namespace sydeNo.Mobile.Views.Auth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignupShopBankDetailsPage : ContentPage
    {
        private SignUpViewModel _signUpViewModel;
        public SignupShopBankDetailsPage(SignUpViewModel signUpViewModel)
        {
            InitializeComponent();
            // One view model instance is both bound and kept, so entries typed here are read back
            // on Next and carry forward.
            this.BindingContext = _signUpViewModel = signUpViewModel;
        }
        #region "onclick"
        public async void OnBtnClickPrevious(object sender, System.EventArgs e)
        {
            await Navigation.PopAsync();
        }
        public async void OnBtnClickNext(object sender, System.EventArgs e)
        {
            var regex_input = "^[0-9]+$";
            if (!string.IsNullOrWhiteSpace(_signUpViewModel.BankAccountNumber) &&
               !string.IsNullOrWhiteSpace(_signUpViewModel.BankAccountHolderName) &&
               !string.IsNullOrWhiteSpace(_signUpViewModel.IfscCode))
            {
                // This runs only after the blank check, so Regex.IsMatch never receives null;
                // "1234" passes, "12 34" fails.
                if (!Regex.IsMatch(_signUpViewModel.BankAccountNumber, regex_input))
                {
                    await DisplayAlert("Alert!", "Please enter valid bank account number", "Ok");
                    return;
                }

                await Navigation.PushAsync(new SignupShopGstDetailsPage(_signUpViewModel));
            }
            else
            {
                await DisplayAlert("Alert!", "Please fill all mandatory (*) fields.", "Ok");
            }
        }
        #endregion
    }
}
