/*
 * Re-checks connectivity when the user taps Try Again and swaps the app's root page: the main page
 * if saved user data is present, the mobile-number entry page if not, or a fresh copy of this page
 * while still offline.
 */
using System;
using sydeNo.Mobile.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
namespace sydeNo.Mobile.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class InternetCheckPage : ContentPage
	{
		public InternetCheckPage ()
		{
			InitializeComponent ();
		}
		//TryAgainBtn_Clicked
		/// <summary>
		/// Calling when clicking on Try Again. Controls whether there is internet connection or not
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TryAgainBtn_Clicked (object sender, EventArgs e)
		{
			try {
				var connected = (Plugin.Connectivity.CrossConnectivity.Current.IsConnected) ? "true" : "false";
				if (connected == "true") {
					// Saved user data is kept as a JSON string under the "UserData" key, and a
					// null result sends the user to sign-in.
					var userData = (Application.Current.Properties.ContainsKey ("UserData")) ? JsonConvert.DeserializeObject<UserData> ((string)Application.Current.Properties ["UserData"]) : null;
					if (userData != null) {
						Application.Current.MainPage = new NavigationPage (new MainPage ());
					} else {
						Application.Current.MainPage = new NavigationPage (new sydeNo.Mobile.Views.Auth.EnterMobileNumberPage ());
					}
				}
				if(connected == "false")
				{
					// Still offline, so the root is replaced with a new instance of this page.
					Application.Current.MainPage = new NavigationPage (new InternetCheckPage ());
				}
			} catch (Exception) {
				// Any failure, including a stored value that isn't a string or JSON that won't
				// parse, ends here with an alert that isn't awaited.
				DisplayAlert ("Alert!", "Sorry. We're experiencing some difficulties. Please try again later. 😊", "Ok");
			}

		}
	}
}
