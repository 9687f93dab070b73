/*
 * Walks the multi-page sign-up: shop details with an uploaded image, address with a map location,
 * bank details and GST details. It then checks the registered shop in the server's in-memory seed
 * and uploads folder, and that the new number can start sign-in. Other tests trigger each page's
 * validation messages in order, uploads to a stopped server, and a refused location permission.
 * SignUp prepares a picture and opens the first page, PickShopImage and FillShopDetails fill that
 * page, and Alert waits for an exact message and dismisses it. The bank and GST pages are pushed
 * directly with fresh view models, so they can be reached without completing earlier pages.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace sydeNo.Mobile.Tests
{
    public class SignUpTests
    {
        /// <summary>
        /// The message must match exactly, spaces included; any other text makes the wait time out.
        /// </summary>
        static void Alert(Session session, string message)
        {
            session.WaitFor($"ALERT Alert!: {message} [Ok]");
            session.Answer("Ok");
        }

        /// <summary>
        /// The returned session belongs to the caller, who must dispose it. The picture is written
        /// into the pictures folder that the Session points PHONE_PICTURES at, before the gallery
        /// is opened.
        /// </summary>
        static Session SignUp()
        {
            var session = new Session().Start();
            Directory.CreateDirectory(Path.Combine(session.Dir, "pictures"));
            // A small file with a .png name is enough for the gallery; the full sign-up later
            // finds it saved under uploads with a .png extension.
            File.WriteAllBytes(Path.Combine(session.Dir, "pictures", "shop.png"), new byte[] { 137, 80, 78, 71, 1, 2, 3 });
            session.Do("tap", "Sign Up");
            session.WaitFor("== Shop Details ==");
            return session;
        }

        static void PickShopImage(Session session)
        {
            session.Do("tap", "[Select Shop Image]");
            session.Answer("Upload From Gallery");
            // Picking an image enables Upload, and waiting for the disabled marker to disappear
            // confirms the pick took effect before Upload is tapped.
            session.WaitGone("[Upload] (disabled)");
        }

        static void FillShopDetails(Session session)
        {
            session.Below("type", "Shop Name: *", "New Mart");
            session.Below("type", "Shop Owner Name: *", "Kiran");
            session.Below("type", "Email ID: *", "kiran@example.com");
            session.Below("type", "Mobile Number: *", "9000000009");
            session.Below("type", "Aadhaar Number:", "123412341234");
            session.Below("type", "Delivery Time in Minutes: *", "25");
            session.Below("type", "Delivery Distance in Kilometer: *", "2.5");
        }

        [Fact]
        public void SignUpRegistersTheShopAndItsKeeperCanSignIn()
        {
            using var session = SignUp();
            PickShopImage(session);
            session.Do("tap", "[Upload]");
            Alert(session, "Shop Image Uploaded Successfully!");
            FillShopDetails(session);
            // Both time pickers start at 00:00. Once the first is set to 09:00, the first
            // remaining match is the closing time, which becomes 21:30.
            session.Do("type", "time 00:00", "09:00");
            session.Do("type", "time 00:00", "21:30");

            session.Do("tap", "[Locate Me]");
            // Locate Me uses the session's PHONE_LOCATION of 12.9,77.5, which is shown with six
            // decimals both on the pin and in the read-only entry.
            session.WaitFor("map, pin Shop Location at 12.900000, 77.500000 (draggable)");
            session.WaitFor("entry (read only) []: 12.900000, 77.500000");
            // A map tap moves the location to the tapped point and dragging the pin moves it
            // again; the final drag position is what gets saved, as the later checks confirm.
            session.Do("map", "map, pin", "12.95 77.55");
            session.WaitFor("entry (read only) []: 12.950000, 77.550000");
            session.Do("drag", "map, pin", "12.96 77.56");
            session.WaitFor("map, pin Shop Location at 12.960000, 77.560000");
            session.Below("type", "Address 1: *", "5 Bazaar Street");
            session.Below("type", "Address 2: *", "Fort");
            session.Below("type", "City: *", "Mysuru");
            session.Below("type", "State: *", "Karnataka");
            session.Below("type", "Pin Code: *", "570001");
            session.Do("tap", "[Save]");
            session.WaitFor("entry (read only) [Tap on Locate Me to get Location]: 12.960000, 77.560000");
            session.Do("tap", "[Next]");

            session.WaitFor("== Bank Details ==");
            session.Below("type", "Account Number: *", "123456789012");
            session.Below("type", "Account Holder's Name: *", "Kiran");
            session.Below("type", "IFSC Code: *", "SBIN0001234");
            session.Do("tap", "[Next]");

            session.WaitFor("== GST Details ==");
            session.Below("type", "GST Number:", "29ABCDE1234F1Z5");
            session.Do("tap", "[Upload GST Image]");
            session.Answer("Take Photo");
            Alert(session, "GST File Uploaded Successfully!");
            session.Do("tap", "[Submit]");
            Alert(session, "Registered Successfully! Please login to continue.");

            // The registration is checked directly in the server's in-memory seed through
            // session.State rather than over HTTP.
            var shop = session.State.Shops.Single(s => s.MobileNumber == "9000000009");
            Assert.Equal(("New Mart", "Kiran", "kiran@example.com", 123412341234L), (shop.StoreName, shop.StoreOwnerName, shop.EmailId, shop.AadhaarNumber.Value));
            Assert.Equal((new TimeSpan(9, 0, 0), new TimeSpan(21, 30, 0), (byte)25, 2.5), (shop.StoreTimingsFrom, shop.StoreTimingsTo, shop.DeliveryTime, shop.DeliveryDistance));
            Assert.Equal(("12.960000, 77.560000", 12.96, 77.56), (shop.MapLocation, shop.Latitude, shop.Longitude));
            Assert.Equal(("5 Bazaar Street", "Fort", "Mysuru", "Karnataka", 570001L), (shop.Address1, shop.Address2, shop.City, shop.State, shop.PinCode));
            Assert.Equal((123456789012L, "Kiran", "SBIN0001234", "29ABCDE1234F1Z5"), (shop.BankAccountNumber, shop.BankAccountHolderName, shop.IfscCode, shop.GstNumber));
            // The shop image is stored as .png and the GST photo as .jpg, each named by its blob
            // name, in the session's uploads directory.
            Assert.True(File.Exists(Path.Combine(session.Dir, "uploads", shop.StoreImageBlobName + ".png")));
            Assert.True(File.Exists(Path.Combine(session.Dir, "uploads", shop.GstFileBlobName + ".jpg")));
            Assert.EndsWith("/uploads/" + shop.StoreImageBlobName + ".png", shop.StoreImageUrl);

            // Reaching the OTP page for the new number shows that the server now treats it as
            // registered.
            session.Do("type", "[Enter Mobile Number]", "9000000009");
            session.Do("tap", "[Login]");
            session.WaitFor("Enter the code sent to 9000000009");
        }

        [Fact]
        public void ShopDetailsChecksGuardNext()
        {
            // Each failing field is fixed before the next tap, so the alerts show the order of the
            // checks: mandatory fields, phone characters, phone length, email, Aadhaar, shop
            // image, then the address page.
            using var session = SignUp();
            session.Do("tap", "[Next]");
            Alert(session, "Please fill all mandatory (*) fields.");
            FillShopDetails(session);
            session.Below("type", "Mobile Number: *", "90000x0009");
            session.Do("tap", "[Next]");
            Alert(session, "Please enter valid phone number");
            session.Below("type", "Mobile Number: *", "900000");
            session.Do("tap", "[Next]");
            Alert(session, "Phone number should have 10 digits");
            session.Below("type", "Mobile Number: *", "9000000009");
            session.Below("type", "Email ID: *", "kiran@example");
            session.Do("tap", "[Next]");
            Alert(session, "Please enter valid Email Id (e.g: sample@gmail.com) ");
            session.Below("type", "Email ID: *", "kiran@example.in");
            session.Below("type", "Aadhaar Number:", "1234x");
            session.Do("tap", "[Next]");
            Alert(session, "Invalid Aadhaar Number");
            // Aadhaar is optional, so clearing it passes, and the next check, the missing shop
            // image, is reached.
            session.Below("type", "Aadhaar Number:", "");
            session.Do("tap", "[Next]");
            Alert(session, "Please Upload Shop Image!");
            PickShopImage(session);
            session.Do("tap", "[Upload]");
            Alert(session, "Shop Image Uploaded Successfully!");
            session.Do("tap", "[Next]");
            Alert(session, "Please fill all Mandatory Fields (*) in Address Page");
        }

        [Fact]
        public void AFailedUploadIsNotReportedAsDone()
        {
            using var session = SignUp();
            PickShopImage(session);
            // Stopping the server after the pick but before Upload makes the upload call fail.
            session.Server.StopAsync().Wait();
            session.Do("tap", "[Upload]");
            Alert(session, "Sorry. We're experiencing some difficulties. Please try again later. 😊");
            session.Settle();
            Assert.DoesNotContain("Uploaded Successfully!", session.Screen);
            // Upload must stay enabled after the failure so the user can retry.
            Assert.DoesNotContain("[Upload] (disabled)", session.Screen);

            // The GST page is pushed with a fresh view model on the UI loop, which reaches its
            // upload without filling the earlier pages.
            var gst = new sydeNo.Mobile.Views.Auth.SignupShopGstDetailsPage(new ViewModels.SignUpViewModel());
            session.Phone.Loop.Invoke(() => session.Phone.App.MainPage.Navigation.PushAsync(gst));
            session.WaitFor("== GST Details ==");
            session.Do("tap", "[Upload GST Image]");
            session.Answer("Take Photo");
            Alert(session, "Sorry. We're experiencing some difficulties. Please try again later. 😊");
            session.Settle();
            Assert.DoesNotContain("Uploaded Successfully!", session.Screen);
        }

        [Fact]
        public void AddressAndBankChecksAndARefusedLocation()
        {
            using var session = SignUp();
            session.Do("tap", "[Locate Me]");
            session.WaitFor("== Address Details ==");
            session.Do("tap", "[Save]");
            Alert(session, "Please fill all mandatory (*) fields.");
            session.Below("type", "Address 1: *", "5 Bazaar Street");
            session.Below("type", "Address 2: *", "Fort");
            session.Below("type", "City: *", "Mysuru");
            session.Below("type", "State: *", "Karnataka");
            session.Below("type", "Pin Code: *", "57-001");
            session.Do("tap", "[Save]");
            // The expected message has a leading and a trailing space, and Alert matches it
            // exactly.
            Alert(session, " Your pin code is not valid ");

            var bank = new sydeNo.Mobile.Views.Auth.SignupShopBankDetailsPage(new ViewModels.SignUpViewModel());
            session.Phone.Loop.Invoke(() => session.Phone.App.MainPage.Navigation.PushAsync(bank));
            session.WaitFor("== Bank Details ==");
            session.Do("tap", "[Next]");
            Alert(session, "Please fill all mandatory (*) fields.");
            // A non-integer account number passes the mandatory check but is refused as invalid.
            session.Below("type", "Account Number: *", "1234.5");
            session.Below("type", "Account Holder's Name: *", "Kiran");
            session.Below("type", "IFSC Code: *", "SBIN0001234");
            session.Do("tap", "[Next]");
            Alert(session, "Please enter valid bank account number");

            // A separate session starts a fresh sign-up so the refused-permission case begins from
            // the shop details page.
            using var refused = SignUp();
            // The Session constructor clears PHONE_DENY, so it is set after that constructor to
            // make this phone refuse the location permission.
            Environment.SetEnvironmentVariable("PHONE_DENY", "Location");
            var console = new StringWriter();
            // Standard output is captured to find the phone's note that location settings opened,
            // then restored to the real console before the assert.
            Console.SetOut(console);
            refused.Do("tap", "[Locate Me]");
            refused.WaitFor("ALERT Location Permission: Please allow the Location Permission in Settings. [Settings] [Cancel]");
            refused.Answer("Settings");
            refused.Settle();
            Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
            Assert.Contains("settings: the location settings opened", console.ToString());
            // Choosing Settings leaves the user on the shop details page.
            Assert.Contains("== Shop Details ==", refused.Screen);
        }
    }
}
