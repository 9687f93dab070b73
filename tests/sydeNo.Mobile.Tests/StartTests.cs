/*
 * Checks where the app starts. With no saved user it shows the number entry, and with a saved user
 * it shows the orders page. With no connection it shows the Connection Error page, whose Try Again
 * routes again only once the phone is online.
 */
using System.IO;
using Plugin.Connectivity;
using Xunit;

namespace sydeNo.Mobile.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartRoutesByConnectionAndSavedUser()
        {
            using (var session = new Session().Start())
                session.WaitFor("entry [Enter Mobile Number]");

            using (var session = new Session(signedIn: true).Start())
            {
                session.WaitFor("[Current Orders]");

                // a drop replaces everything with the connection page
                session.Phone.Command("offline");
                session.WaitFor("Connection Error!");

                // Try Again routes again once the phone is back online
                session.Do("tap", "[Try Again]");
                // While the phone is still offline, Try Again stays on the error page.
                session.WaitFor("Connection Error!");
                session.Phone.Command("online");
                session.Do("tap", "[Try Again]");
                session.WaitFor("[Current Orders]");
            }

            using (var session = new Session())
            {
                // Going offline before Start makes the first route land on the error page; the
                // Session constructor and Dispose reset connectivity to online.
                CrossConnectivity.Current.SetOffline(true);
                session.Start().WaitFor("Connection Error!");
                CrossConnectivity.Current.SetOffline(false);
                session.Do("tap", "[Try Again]");
                session.WaitFor("entry [Enter Mobile Number]");
            }
        }
    }
}
