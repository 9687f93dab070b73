/*
 * Exercises the order screens of a signed-in store against the seeded server: the current and past
 * lists, the accept, dispatch and deliver path, item and whole-order cancellation, a step the
 * server refuses, the call and directions launches, and past order details. Post sends raw JSON to
 * the server without going through the app, so a test can change an order's state and then watch
 * how the app reacts on refresh or on its next step. Session.Get checks server state where the
 * screen alone can't show it.
 */
using System.Net.Http;
using System.Text;
using Xunit;

namespace sydeNo.Mobile.Tests
{
    public class OrderTests
    {
        /// <summary>
        /// Post blocks until the request completes, so the server state has changed before the next
        /// UI step. The response status is not checked, so a failed POST only shows up later as a
        /// wait timing out.
        /// </summary>
        static void Post(Session session, string path, string json) =>
            new HttpClient().PostAsync(session.Api + path, new StringContent(json, Encoding.UTF8, "application/json")).Wait();

        [Fact]
        public void CurrentAndPastListsShowTheStoresOrdersAndRefresh()
        {
            using (var session = new Session(signedIn: true).Start())
            {
                var current = session.WaitFor("Order ID: T3");
                Assert.Contains("Order ID: T1", current);
                Assert.Contains("View 2 Items", current);
                Assert.Contains("Pending", current);
                // T4 is a past order of store 1 and X6 belongs to store 2, so their absence checks
                // both the status split and the per-store filter.
                Assert.DoesNotContain("T4", current);
                Assert.DoesNotContain("X6", current);

                Post(session, "api/OrderShopKeepers/AcceptOrders", "{\"OrderNumber\":\"T1\"}");
                session.Do("refresh", "list (pull to refresh)");
                // The pattern spans three further lines, which ties Accepted to the T1 entry
                // rather than to any order on the list.
                session.WaitForMatch(@"Order ID: T1\n.*\n.*\n.*Accepted");

                session.Do("tap", "[Past Orders]");
                var past = session.WaitFor("Order ID: T5");
                Assert.Contains("Order ID: T4", past);
                Assert.DoesNotContain("T1", past);
            }

            // A second session for store 2 sees X6 among current orders and the empty-state
            // message on the past list.
            using (var session = new Session(signedIn: true, storeId: "2").Start())
            {
                session.WaitFor("Order ID: X6");
                session.Do("tap", "[Past Orders]");
                session.WaitFor("No Past Orders Found!");
            }
        }

        [Fact]
        public void AcceptDispatchDeliverMovesTheOrderToPast()
        {
            using var session = new Session(signedIn: true).Start();
            session.Do("select", "Order ID: T1");
            var details = session.WaitFor("[Accept]");
            Assert.Contains("Order Id: T1", details);
            Assert.Contains("Total Amount: ₹195.00", details);
            Assert.Contains("1 Kg x 2", details);
            Assert.Contains("[Cancel All]", details);

            session.Do("tap", "[Accept]");
            // After Accept the order can still be cancelled as a whole; after Dispatch both cancel
            // buttons disappear, as the next asserts check.
            Assert.Contains("[Cancel All]", session.WaitFor("[Dispatch]"));
            session.Do("tap", "[Dispatch]");
            details = session.WaitFor("[Deliver]");
            Assert.DoesNotContain("[Cancel All]", details);
            Assert.DoesNotContain("[Cancel Item]", details);
            session.Do("tap", "[Deliver]");
            session.WaitFor("Delivered");
            // Settle waits out the busy indicator, so Deliver is checked as absent on a finished
            // screen rather than one still mid-update.
            details = session.Settle();
            Assert.DoesNotContain("[Deliver]", details);

            session.Phone.Command("back");
            // WaitGone returns the list once T1 has left it, and T2 still being there shows that
            // only the delivered order moved.
            Assert.Contains("Order ID: T2", session.WaitGone("Order ID: T1"));
            session.Do("tap", "[Past Orders]");
            session.WaitFor("Order ID: T1");
        }

        [Fact]
        public void CancelItemThenCancelAll()
        {
            using var session = new Session(signedIn: true).Start();
            session.Do("select", "Order ID: T1");
            session.Do("tap", "[Cancel Item]");
            session.WaitFor("ALERT Alert!: Are you sure? [Yes] [No]");
            session.Answer("No");
            session.Do("tap", "[Cancel Item]");
            session.Answer("Yes");
            // Cancelling one item of the 195.00 order drops the total to 75.00, and the cancelled
            // item is marked Cancelled.
            var details = session.WaitFor("Total Amount: ₹75.00");
            Assert.Contains("Cancelled", details);

            session.Do("tap", "[Cancel All]");
            session.Answer("Yes");
            session.WaitFor("Total Amount: ₹0.00");
            Assert.DoesNotContain("[Accept]", session.Settle());
            // The whole-order cancel moves T1 to the past orders endpoint, where its status and
            // its item's ModifiedBy are checked.
            var order = session.Get<Models.OrderDetailsDto>("api/OrderShopKeepers/GetPastOrderByOrderNumber?OrderNumber=T1");
            Assert.Equal("Cancelled", order.OrderStatus);
            Assert.Equal("Store Id 1", order.orderItemsDtos[1].ModifiedBy);
        }

        [Fact]
        public void AStepTheServerRefusesShowsItsMessage()
        {
            using var session = new Session(signedIn: true).Start();
            session.Do("select", "Order ID: T1");
            session.WaitFor("[Accept]");
            // Accepting T1 behind the app's back while the page still shows Accept makes the app's
            // own Accept reach an order that is no longer pending. The server's refusal text is
            // expected verbatim in the alert.
            Post(session, "api/OrderShopKeepers/AcceptOrders", "{\"OrderNumber\":\"T1\"}");
            session.Do("tap", "[Accept]");
            session.WaitFor("ALERT Alert!: Only a Pending order can be Accepted. This order is Accepted. [Ok]");
        }

        [Fact]
        public void CallAndDirectionsOpenThroughTheLauncher()
        {
            using var session = new Session(signedIn: true).Start();
            session.Do("select", "Order ID: T1");
            session.WaitFor("[Accept]");
            session.Do("tap", "[Call]");
            session.Do("tap", "Get Direction");
            session.WaitFor("Get Direction");
            // The phone records launched URIs in order: the call opens a tel URI for the
            // customer's number, and directions open a maps URL with the escaped address as
            // destination.
            Assert.Equal("tel:9111111111", session.Phone.OpenedUris[0].ToString());
            Assert.Equal("https://www.google.com/maps/dir/?api=1&destination=4%20Lake%20View%2C%20Bengaluru", session.Phone.OpenedUris[1].AbsoluteUri);
        }

        [Fact]
        public void PastOrderShowsItsDetails()
        {
            using var session = new Session(signedIn: true).Start();
            session.Do("tap", "[Past Orders]");
            session.Do("select", "Order ID: T4");
            // Opening a past order shows its status, the customer name, an amount and the item
            // quantity line.
            var details = session.WaitFor("Order Id: T4");
            Assert.Contains("Delivered", details);
            Assert.Contains("Meena", details);
            Assert.Contains("₹ 40.00", details);
            Assert.Contains("1 Kg x 2", details);
        }
    }
}
