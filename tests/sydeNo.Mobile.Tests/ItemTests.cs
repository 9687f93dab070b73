/*
 * End-to-end tests of adding, checking, listing and editing catalogue items, run against a
 * signed-in Session. Each test drives the app through the text the Session's screen shows and
 * waits for pages and alerts by their text. It then reads store 1's catalogs back from the API to
 * check what the server stored.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xamarin.Forms;
using Xunit;

namespace sydeNo.Mobile.Tests
{
    public class ItemTests
    {
        /// <summary>
        /// Fetches store 1's catalogs again on every call, so assertions see the server's current
        /// state.
        /// </summary>
        static List<Models.Catalog> Catalogs(Session session) => session.Get<List<Models.Catalog>>("api/Catalog/GetCatalogsByStoreId?StoreId=1");

        /// <summary>
        /// Opens the add-item page from the toolbar and waits for its title before returning.
        /// </summary>
        static Session NewItem()
        {
            var session = new Session(signedIn: true).Start();
            session.Do("tap", "[toolbar addItem]");
            session.WaitFor("== Add New Item ==");
            return session;
        }

        [Fact]
        public void AddItemWithCategoryQuantityAndCatalogImage()
        {
            using var session = NewItem();
            session.Below("tap", "Category: *");
            // Typing dai must hide Grocery before Dairy is picked, which checks the category
            // filter.
            session.Do("type", "search [Search]", "dai");
            session.WaitGone("row: Grocery");
            session.Do("select", "row: Dairy");
            session.WaitFor("[Dairy]");
            session.Below("type", "Product Name: *", "Toned Milk");
            session.Below("tap", "Quantity: *");
            session.Do("select", "row: 500 ml");
            session.WaitFor("[500 ml]");
            session.Below("type", "MRP: *", "30");
            session.Below("type", "Selling Price: *", "28");
            session.Below("type", "Available Stock:", "12");
            session.Do("tap", "[Next]");

            session.WaitFor("== Add Item's Image ==");
            session.Settle();
            session.Do("tap", "[Select Image]");
            session.Do("select", "image https://storage.example/catalog-images/milk-500.png");
            session.WaitFor("== Add Item's Image ==");
            session.WaitFor("image https://storage.example/catalog-images/milk-500.png");
            session.Do("tap", "[Save]");
            // The Saved Successfully alert comes from the add path. Answering Ok lands on the main
            // page, whose text includes Order ID: T1.
            session.WaitFor("ALERT Alert!: Saved Successfully! [Ok]");
            session.Answer("Ok");
            session.WaitFor("Order ID: T1");

            var item = Catalogs(session).Single(c => c.Name == "Toned Milk");
            Assert.Equal("Dairy", item.Type);
            // CreatedBy comes from the signed-in store, Store Id 1.
            Assert.Equal("Store Id 1", item.CreatedBy);
            var variant = Assert.Single(item.QuantityItems);
            // One variant, with the quantity, MRP, selling price and stock as typed: 500 ml, 30,
            // 28 and 12.
            Assert.Equal(("500 ml", 30m, 28m, 12), (variant.Quantity, variant.MRP.Value, variant.SellingPrice.Value, variant.AvailableStock.Value));
            Assert.Equal("https://storage.example/catalog-images/milk-500.png", variant.PictureUri);
        }

        [Fact]
        public void ItemRulesMandatoryFieldsPriceAndVariants()
        {
            using var session = NewItem();
            // An empty form fails the mandatory check. A form with an MRP but no selling price
            // fails it again, and a selling price of 55 over an MRP of 50 then fails the price
            // check.
            session.Do("tap", "[Next]");
            session.WaitFor("ALERT Alert!: Please fill all mandatory (*) fields. [Ok]");
            session.Answer("Ok");

            session.Below("tap", "Category: *");
            session.Do("select", "row: Grocery");
            session.Below("type", "Product Name: *", "Rice");
            session.Below("tap", "Quantity: *");
            session.Do("select", "row: 1 Kg");
            session.Below("type", "MRP: *", "50");
            session.Do("tap", "[Next]");
            session.WaitFor("ALERT Alert!: Please fill all mandatory (*) fields. [Ok]");
            session.Answer("Ok");
            session.Below("type", "Selling Price: *", "55");
            session.Do("tap", "[Next]");
            session.WaitFor("ALERT Alert!: Selling Price of 1 Kg should not be greater than its MRP. [Ok]");
            session.Answer("Ok");

            // Reads the variants list's height request on the app's UI loop, going through the
            // navigation, flyout and detail pages down to the current page.
            double Height() => session.Phone.Loop.Invoke(() =>
                ((NavigationPage)((FlyoutPage)((NavigationPage)session.Phone.App.MainPage).CurrentPage).Detail).CurrentPage.FindByName<ListView>("VariantsList").HeightRequest);
            // One variant is 344 high and two are 688. Removing one brings it back to 344, and the
            // remaining variant still shows 1 Kg.
            Assert.Equal(344, Height());
            session.Do("tap", "[Add New Quantity]");
            session.WaitFor("Quantity: *");
            Assert.Equal(2, session.Screen.Split('\n').Count(l => l.EndsWith("Quantity: *")));
            Assert.Equal(688, Height());
            session.Do("tap", "[Remove]", nth: 1);
            Assert.Equal(344, Height());
            Assert.Contains("[1 Kg]", session.Screen);
        }

        [Fact]
        public void MyItemsSearchAndAvailabilitySwitch()
        {
            using var session = new Session(signedIn: true).Start();
            session.Phone.Command("menu");
            session.Do("select", "View My Items");
            var items = session.WaitFor("Salt");
            Assert.Contains("Rice", items);
            Assert.DoesNotContain("Soap", items);

            // Typing ri keeps Rice and hides Salt, and the switch then turns Rice's availability
            // off.
            session.Do("type", "search [Search]", "ri");
            session.WaitGone("Salt");
            session.Settle();
            session.Do("toggle", "switch on");
            // The change reaches the server some time after the tap, so the test polls up to 100
            // times at 50 ms intervals, about five seconds, before asserting.
            for (var i = 0; i < 100 && Catalogs(session).Single(c => c.Id == "c1").IsAvailable; i++)
                Thread.Sleep(50);
            Assert.False(Catalogs(session).Single(c => c.Id == "c1").IsAvailable);
        }

        [Fact]
        public void EditItemLocksNameAndUpdates()
        {
            using var session = new Session(signedIn: true).Start();
            session.Phone.Command("menu");
            session.Do("select", "View My Items");
            session.Do("select", "Rice");
            var page = session.WaitFor("== Edit Rice ==");
            // The edit page shows the category, name and description disabled; the MRP is then
            // raised to 70.
            Assert.Contains("[Grocery] (disabled)", page);
            Assert.Contains("entry (disabled) []: Rice", page);
            Assert.Contains("editor (disabled) [Add Description of the Product]: Aged rice", page);
            session.Below("type", "MRP: *", "70");
            session.Do("tap", "[Update]");
            session.WaitFor("ALERT Alert!: Updated Successfully! [Ok]");
            session.Answer("Ok");

            var item = Catalogs(session).Single(c => c.Id == "c1");
            // The update keeps the name and CreatedBy, while the single variant's MRP becomes 70.
            Assert.Equal("Rice", item.Name);
            Assert.Equal("Store Id 1", item.CreatedBy);
            Assert.Equal(70m, item.QuantityItems.Single().MRP);
        }
    }
}
