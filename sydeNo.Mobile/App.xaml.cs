/*
 * Picks the first page from network state and a saved login, then swaps in a no-connection page
 * whenever connectivity drops. The constructor runs the startup check first and then subscribes to
 * connectivity changes. Both write the shared Connection string and MainPage.
 */
using System;

using sydeNo.Mobile.Views;
using Xamarin.Forms;
using Newtonsoft.Json;
using sydeNo.Mobile.Models;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;

namespace sydeNo.Mobile
{
    public partial class App : Application
    {
        #region variables
        /// <summary>
        /// Holds "true" or "false" as text, rewritten on each check and each connectivity event.
        /// </summary>
        string Connection;
        #endregion

        #region constructors
        public App ()
		{
			InitializeComponent();
            CheckWifiOnStart();
            CheckWifiContinuously();

		}
        public void CheckWifiOnStart()
        {
            try
            {
                Connection = (CrossConnectivity.Current.IsConnected) ? "true" : "false";
                if (Connection == "true")
                {

                    // A stored "UserData" JSON string that deserializes to non-null counts as
                    // signed in; a missing key yields null, which leads to mobile-number entry.
                    var userData = Application.Current.Properties.ContainsKey("UserData") ? JsonConvert.DeserializeObject<UserData>((string)Application.Current.Properties["UserData"]) : null;
                    if (userData != null)
                    {
                        MainPage = new NavigationPage(new MainPage());
                    }
                    else
                    {
                        MainPage = new NavigationPage(new Views.Auth.EnterMobileNumberPage());
                    }
                }
                if (Connection == "false")
                {
                    MainPage = new NavigationPage(new InternetCheckPage());

                }
            }
            catch (Exception)
            {
            }
        }
        public void CheckWifiContinuously()
        {
            try
            {
                // Runs on every connectivity change, but only a disconnect replaces the page;
                // reconnecting leaves InternetCheckPage showing.
                CrossConnectivity.Current.ConnectivityChanged +=
        (object sender, ConnectivityChangedEventArgs args) => {
            Connection = (args.IsConnected) ? "true" : "false";
            if (Connection == "false")
            {
                MainPage = new NavigationPage(new InternetCheckPage());

            }

        };
            }
            catch (Exception)
            {
            }

        }
        #endregion

        #region events
        /// <summary>
        /// Startup work happens in the constructor, so this stays empty.
        /// </summary>
        protected override void OnStart ()
        {
        }

        protected override void OnSleep ()
        {
        }

        protected override void OnResume ()
        {
        }
        #endregion
    }
}
