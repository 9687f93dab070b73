/*
 * Drives the signed-in main page through its side menu, using a Session whose phone data already
 * holds store 1's user. The first test checks that the menu shows the saved store's name, phone
 * number, address and image, and that it opens My Items. It then logs out and restarts the app to
 * see the number entry again. The second test edits shop details on screen and submits them, then
 * reads the shop back from the server API. Reopening the page shows that the saved values load.
 */
using System;
using Xunit;

namespace sydeNo.Mobile.Tests
{
    public class MainPageTests
    {
        [Fact]
        public void SideBarShowsTheShopAndLogoutSignsOut()
        {
            using var session = new Session(signedIn: true).Start();
            session.WaitFor("Order ID: T1");
            session.Phone.Command("menu");
            var menu = session.WaitFor("image https://storage.example/shop-images/test-store.png");
            Assert.Contains("Test Store", menu);
            Assert.Contains("9000000001", menu);
            Assert.Contains("1 First Street Old Town", menu);

            session.Do("select", "View My Items");
            session.WaitFor("== My Items ==");
            session.Phone.Command("back");
            session.Phone.Command("menu");
            session.Do("select", "Logout");
            session.WaitFor("entry [Enter Mobile Number]");

            // Restarting the phone on the same data directory shows that logout cleared the saved
            // sign-in, not just that it navigated away.
            session.Start().WaitFor("entry [Enter Mobile Number]");
        }

        [Fact]
        public void EditShopDetailsLoadsAndUpdatesTheShop()
        {
            using var session = new Session(signedIn: true).Start();
            session.Phone.Command("menu");
            session.Do("select", "Edit Shop Details");
            session.WaitForMatch(@"\. Shop Open\n");
            var page = session.WaitFor("switch on");
            Assert.Contains("time 08:00", page);
            Assert.Contains("time 20:00", page);
            Assert.Contains("entry []: 20", page);

            // Toggling the switch flips the label from Shop Open to Shop Closed, and that change
            // is awaited before the fields are typed into.
            session.Do("toggle", "switch on");
            session.WaitForMatch(@"\. Shop Closed\n");
            session.Do("type", "entry []: 20", "45");
            session.Do("type", "entry []: 3", "4.5");
            session.Do("type", "time 08:00", "09:30");
            session.Do("tap", "[Update]");
            session.WaitFor("ALERT Alert!: Updated Successfully! [Ok]");
            session.Answer("Ok");
            session.WaitFor("Order ID: T1");

            // The shop is read from the server rather than the screen, so these checks cover what
            // the Update call actually stored, including the ModifiedBy value for store 1.
            var shop = session.Get<Models.UpdateShopDetailsLimitedMessage>("api/Auth/GetLimitedShopDetailsByStoreId?StoreId=1");
            Assert.False(shop.IsActive);
            Assert.Equal(45, shop.DeliveryTime);
            Assert.Equal(4.5, shop.DeliveryDistance);
            Assert.Equal(new TimeSpan(9, 30, 0), shop.StoreTimingsFrom);
            Assert.Equal("Store Id 1", shop.ModifiedBy);

            session.Phone.Command("menu");
            session.Do("select", "Edit Shop Details");
            // Waiting for the 45 that was just saved proves the page reloaded from the server and
            // did not keep its earlier values.
            page = session.WaitFor("entry []: 45");
            Assert.Matches(@"\. Shop Closed\n", page);
            Assert.Contains("switch off", page);
        }
    }
}
