/*
 * Covers sign-in. A complete ten-digit number enables the Login button, and the server texts an
 * OTP that the phone's SMS listener fills in. Submitting opens the orders page, and the signed-in
 * state survives a restart. Other tests cover the server's refusal messages and the apology shown
 * when the server cannot be reached.
 */
using System.IO;
using Xamarin.Forms;
using Xunit;

namespace sydeNo.Mobile.Tests
{
    public class SignInTests
    {
        /// <summary>
        /// Reads the Login button's background colour on the app's UI loop, where its controls
        /// live, finding the button by name on the navigation page's current page.
        /// </summary>
        Color LoginColor(Session session) => session.Phone.Loop.Invoke(() =>
            ((NavigationPage)session.Phone.App.MainPage).CurrentPage.FindByName<Button>("BtnLogin").BackgroundColor);

        [Fact]
        public void SignInWithTextedOtpOpensMainPageAndStaysSignedIn()
        {
            using var session = new Session().Start();
            session.Do("type", "[Enter Mobile Number]", "900000000");
            // Nine digits leave the button in its disabled colour; typing the full ten-digit
            // number switches it to the enabled colour.
            Assert.Equal(Color.FromHex(Shared.ColorSettings.ButtonDisable), LoginColor(session));
            session.Do("type", "[Enter Mobile Number]", "9000000001");
            Assert.Equal(Color.FromHex(Shared.ColorSettings.ButtonEnable), LoginColor(session));
            session.Do("tap", "[Login]");

            // the server texts the code with the app's hash; the phone's SMS listener fills it in
            session.WaitFor("Enter the code sent to 9000000001");
            // The filled OTP is taken from the screen and must match the text in the server's
            // inbox file, which also carries the app's hash key.
            var code = session.WaitForMatch(@"Enter OTP\]: (\d{6})").Groups[1].Value;
            Assert.Contains(code + " is your OTP", File.ReadAllText(session.Inbox));
            Assert.Contains(session.Phone.Loop.Invoke(Shared.Contract.CommonServices.GetAppHashKey), File.ReadAllText(session.Inbox));

            session.Do("tap", "[Submit]");
            session.WaitFor("Order ID: T1");
            // properties.json stores UserData as a JSON string inside JSON, so the store id
            // appears with escaped quotes.
            Assert.Contains("\\\"StoreId\\\":\\\"1\\\"", File.ReadAllText(Path.Combine(session.PhoneData, "properties.json")));

            session.Start().WaitFor("Order ID: T1");
        }

        [Fact]
        public void UnregisteredNumberAndWrongOtpShowTheServersMessage()
        {
            using var session = new Session().Start();
            session.Do("tap", "[Login]");
            session.Do("type", "[Enter Mobile Number]", "9999999999");
            session.Do("tap", "[Login]");
            session.WaitFor("ALERT Alert!: This mobile number is not registered. Please Sign Up. [Ok]");
            session.Answer("Ok");

            session.Do("type", "[Enter Mobile Number]", "9000000001");
            session.Do("tap", "[Login]");
            session.WaitForMatch(@"Enter OTP\]: \d{6}");
            session.Do("type", "[Enter OTP]", "000000");
            session.Do("tap", "[Submit]");
            // After the wrong code is refused and the alert dismissed, the app stays on the OTP
            // page for the same number.
            session.WaitFor("ALERT Alert!: Invalid OTP. Please try again. [Ok]");
            session.Answer("Ok");
            session.WaitFor("Enter the code sent to 9000000001");

            // The image button returns to the number page, which keeps the number typed earlier.
            session.Do("tap", "[image button]");
            session.WaitFor("entry [Enter Mobile Number]: 9000000001");
        }

        [Fact]
        public void AnUnreachableServerShowsTheApology()
        {
            using var session = new Session().Start();
            // Stopping the server before any request makes the login call fail to connect, which
            // must produce the generic apology.
            session.Server.StopAsync().Wait();
            session.Do("type", "[Enter Mobile Number]", "9000000001");
            session.Do("tap", "[Login]");
            session.WaitFor("ALERT Alert!: Sorry. We're experiencing some difficulties. Please try again later. 😊 [Ok]");
        }
    }
}
