// Stand-in for the shop keepers' back end: the identity, orders, catalogue and generic APIs that
// the app's services call, as one small ASP.NET Core app. State lives in memory, loaded from a
// JSON seed file; one-time passwords are "texted" by appending them to an SMS inbox file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace sydeNo.Server
{
    public static class ShopServer
    {
        static readonly string[] CurrentStates = { "Pending", "Accepted", "Dispatched" };
        static readonly string[] CancellableStates = { "Pending", "Accepted" };
        static readonly Dictionary<string, string> Colors = new Dictionary<string, string>
        {
            ["Pending"] = "#FFA500", ["Accepted"] = "#39CBB1", ["Dispatched"] = "#0645AD", ["Delivered"] = "#008000",
            ["Cancelled"] = "#FF0000", ["Placed"] = "#757575"
        };

        public static Seed Load(string seedPath) =>
            JsonSerializer.Deserialize<Seed>(File.ReadAllText(seedPath), new JsonSerializerOptions(JsonSerializerDefaults.Web));

        public static WebApplication Build(Seed state, string smsInbox, string uploads, string urls)
        {
            var otps = new Dictionary<string, int>();
            var gate = new object();
            Directory.CreateDirectory(uploads);

            var builder = WebApplication.CreateBuilder();
            builder.WebHost.UseUrls(urls);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var app = builder.Build();

            IResult Bad(string message) => Results.Text(message, statusCode: 400);
            Shop ShopOf(long storeId) => state.Shops.FirstOrDefault(s => s.StoreId == storeId);

            #region Identity
            app.MapPost("/api/Auth/VerifyMobile", (OtpRequest request) =>
            {
                lock (gate)
                {
                    if (!state.Shops.Any(s => s.MobileNumber == request.PhoneNumber))
                        return Bad("This mobile number is not registered. Please Sign Up.");
                    var otp = otps[request.PhoneNumber] = RandomNumberGenerator.GetInt32(100000, 1000000);
                    var sms = $"To {request.PhoneNumber}: <#> {otp} is your OTP to login. {request.AppHashKey}".TrimEnd();
                    Console.WriteLine("SMS " + sms);
                    File.AppendAllText(smsInbox, sms + "\n");
                    return Results.Ok();
                }
            });

            app.MapPost("/api/Auth/VerifyMobileAndOtp", (OtpRequest request) =>
            {
                lock (gate)
                {
                    if (request.OneTimePassword == null || !otps.TryGetValue(request.PhoneNumber ?? "", out var otp) || otp != request.OneTimePassword)
                        return Bad("Invalid OTP. Please try again.");
                    otps.Remove(request.PhoneNumber);
                    var shop = state.Shops.First(s => s.MobileNumber == request.PhoneNumber);
                    return Results.Json(new
                    {
                        PhoneNumber = shop.MobileNumber,
                        Token = Guid.NewGuid().ToString("N"),
                        StoreId = shop.StoreId.ToString(),
                        shop.StoreName,
                        shop.Address1,
                        shop.Address2,
                        shop.MapLocation
                    });
                }
            });

            app.MapPost("/api/Auth/UploadShopImages", async (HttpRequest request) =>
            {
                var file = (await request.ReadFormAsync()).Files.FirstOrDefault();
                if (file == null || file.Length == 0)
                    return Bad("Please select an image.");
                var name = Guid.NewGuid();
                var fileName = name + Path.GetExtension(file.FileName.Trim('"'));
                using (var stream = File.Create(Path.Combine(uploads, fileName)))
                    await file.CopyToAsync(stream);
                return Results.Json(new { BlobUrl = $"{request.Scheme}://{request.Host}/uploads/{fileName}", BlobName = name });
            });

            app.MapGet("/uploads/{fileName}", (string fileName) =>
            {
                var path = Path.Combine(uploads, Path.GetFileName(fileName));
                return File.Exists(path) ? Results.File(path, "image/" + Path.GetExtension(path).TrimStart('.')) : Results.NotFound();
            });

            app.MapPost("/api/Auth/RegisterShopKeeper", (Shop shop) =>
            {
                lock (gate)
                {
                    if (state.Shops.Any(s => s.MobileNumber == shop.MobileNumber))
                        return Bad("This mobile number is already registered. Please Login.");
                    shop.StoreId = state.Shops.Select(s => s.StoreId).DefaultIfEmpty(0).Max() + 1;
                    shop.IsActive = true;
                    state.Shops.Add(shop);
                    return Results.Ok();
                }
            });

            app.MapGet("/api/Auth/GetLimitedShopDetailsByStoreId", (long StoreId) =>
            {
                lock (gate)
                {
                    var shop = ShopOf(StoreId);
                    return shop == null ? Bad("Shop not found.") : Results.Json(new ShopLimited
                    {
                        StoreId = shop.StoreId,
                        StoreTimingsFrom = shop.StoreTimingsFrom,
                        StoreTimingsTo = shop.StoreTimingsTo,
                        DeliveryTime = shop.DeliveryTime,
                        DeliveryDistance = shop.DeliveryDistance,
                        IsActive = shop.IsActive,
                        ModifiedBy = shop.ModifiedBy
                    });
                }
            });

            app.MapPost("/api/Auth/UpdateShopDetailsLimited", (ShopLimited update) =>
            {
                lock (gate)
                {
                    var shop = ShopOf(update.StoreId);
                    if (shop == null)
                        return Bad("Shop not found.");
                    shop.StoreTimingsFrom = update.StoreTimingsFrom;
                    shop.StoreTimingsTo = update.StoreTimingsTo;
                    shop.DeliveryTime = update.DeliveryTime;
                    shop.DeliveryDistance = update.DeliveryDistance;
                    shop.IsActive = update.IsActive;
                    shop.ModifiedBy = update.ModifiedBy;
                    return Results.Ok();
                }
            });

            app.MapGet("/api/Auth/GetStoreImageUrlByStoreId", (long StoreId) =>
            {
                lock (gate)
                {
                    var shop = ShopOf(StoreId);
                    return shop == null ? Bad("Shop not found.") : Results.Text(shop.StoreImageUrl ?? "");
                }
            });
            #endregion

            #region Orders
            object Limited(Order o) => new
            {
                o.OrderId,
                o.OrderNumber,
                NumberOfItems = o.Items.Count.ToString(),
                o.OrderedDateTime,
                o.OrderStatus,
                OrderStatusColor = Colors[o.OrderStatus]
            };

            object Details(Order o) => new
            {
                o.OrderId,
                o.OrderNumber,
                NumberOfItems = o.Items.Count.ToString(),
                o.OrderStatus,
                OrderStatusColor = Colors[o.OrderStatus],
                o.OrderedDateTime,
                o.UserName,
                o.UserPhoneNumber,
                o.UserEmail,
                o.UserAddress,
                TotalAmount = o.Items.Where(i => i.ItemStatus != "Cancelled").Sum(i => i.Price * i.NumberOfQuantityItems).ToString("0.00"),
                o.PaymentMode,
                orderItemsDtos = o.Items.Select(i => new
                {
                    i.Id,
                    o.OrderId,
                    i.CatalogId,
                    i.ItemName,
                    i.Quantity,
                    i.NumberOfQuantityItems,
                    TotalAmount = i.Price * i.NumberOfQuantityItems,
                    i.ItemStatus,
                    i.ImageUrl,
                    i.ModifiedBy,
                    i.ModifiedDate,
                    ItemStatusColor = Colors[i.ItemStatus],
                    IsCancelBtnVisible = i.ItemStatus == "Placed" && CancellableStates.Contains(o.OrderStatus),
                    QunXNoOfQun = i.Quantity + " x " + i.NumberOfQuantityItems
                })
            };

            app.MapGet("/api/OrderShopKeepers/GetCurrentOrdersByStoreId", (long StoreId) =>
            {
                lock (gate)
                    return Results.Json(state.Orders.Where(o => o.StoreId == StoreId && CurrentStates.Contains(o.OrderStatus))
                        .OrderByDescending(o => o.OrderedDateTime).Select(Limited).ToList());
            });

            app.MapGet("/api/OrderShopKeepers/GetPastOrdersByStoreId", (long StoreId) =>
            {
                lock (gate)
                    return Results.Json(state.Orders.Where(o => o.StoreId == StoreId && !CurrentStates.Contains(o.OrderStatus))
                        .OrderByDescending(o => o.OrderedDateTime).Select(Limited).ToList());
            });

            IResult Find(string orderNumber, bool current)
            {
                lock (gate)
                {
                    var order = state.Orders.FirstOrDefault(o => o.OrderNumber == orderNumber && CurrentStates.Contains(o.OrderStatus) == current);
                    return order == null ? Bad("Order not found.") : Results.Json(Details(order));
                }
            }
            app.MapGet("/api/OrderShopKeepers/GetCurrentOrderByOrderNumber", (string OrderNumber) => Find(OrderNumber, true));
            app.MapGet("/api/OrderShopKeepers/GetPastOrderByOrderNumber", (string OrderNumber) => Find(OrderNumber, false));

            // Each step moves an order on from one state only
            IResult Move(OrderStatusRequest request, string from, string to)
            {
                lock (gate)
                {
                    var order = state.Orders.FirstOrDefault(o => o.OrderNumber == request.OrderNumber);
                    if (order == null)
                        return Bad("Order not found.");
                    if (order.OrderStatus != from)
                        return Bad($"Only a {from} order can be {to}. This order is {order.OrderStatus}.");
                    order.OrderStatus = to;
                    order.ModifiedBy = request.IssuedBy;
                    if (to == "Delivered")
                        foreach (var item in order.Items.Where(i => i.ItemStatus == "Placed"))
                            Change(item, "Delivered", request);
                    return Results.Json(Details(order));
                }
            }
            app.MapPost("/api/OrderShopKeepers/AcceptOrders", (OrderStatusRequest r) => Move(r, "Pending", "Accepted"));
            app.MapPost("/api/OrderShopKeepers/DispatchOrders", (OrderStatusRequest r) => Move(r, "Accepted", "Dispatched"));
            app.MapPost("/api/OrderShopKeepers/DeliverOrders", (OrderStatusRequest r) => Move(r, "Dispatched", "Delivered"));

            void Change(OrderItem item, string status, object request)
            {
                item.ItemStatus = status;
                item.ModifiedBy = (request as CancelRequest)?.IssuedBy ?? (request as OrderStatusRequest)?.IssuedBy;
                item.ModifiedDate = DateTime.UtcNow;
                if (request is CancelRequest cancel && status == "Cancelled")
                    item.CancelledBy = cancel.CancelledBy == 2 ? "ShopKeeper" : "User";
            }

            IResult Cancel(CancelRequest request, Func<Order, bool> isOrder, Func<OrderItem, bool> isItem)
            {
                lock (gate)
                {
                    var order = state.Orders.FirstOrDefault(isOrder);
                    if (order == null)
                        return Bad("Order not found.");
                    if (!CancellableStates.Contains(order.OrderStatus))
                        return Bad($"A {order.OrderStatus} order can not be cancelled.");
                    foreach (var item in order.Items.Where(i => i.ItemStatus == "Placed" && isItem(i)))
                        Change(item, "Cancelled", request);
                    if (order.Items.All(i => i.ItemStatus == "Cancelled"))
                        order.OrderStatus = "Cancelled";
                    order.ModifiedBy = request.IssuedBy;
                    return Results.Json(Details(order));
                }
            }
            app.MapPost("/api/OrderGeneric/CancelOrderItem", (CancelRequest r) =>
                Cancel(r, o => o.Items.Any(i => i.Id == r.OrderItemId), i => i.Id == r.OrderItemId));
            app.MapPost("/api/OrderGeneric/CancelAllOrderItems", (CancelRequest r) =>
                Cancel(r, o => o.OrderId == r.OrderId, i => true));
            #endregion

            #region Catalogue
            app.MapGet("/api/Catalog/GetCatalogsByStoreId", (long StoreId) =>
            {
                lock (gate)
                    return Results.Json(state.Catalogs.Where(c => c.StoreId == StoreId).ToList());
            });

            app.MapPost("/api/Catalog/AddCatalog", (Catalog catalog) =>
            {
                lock (gate)
                {
                    if (ShopOf(catalog.StoreId) == null)
                        return Bad("Shop not found.");
                    catalog.Id = Guid.NewGuid().ToString();
                    foreach (var item in catalog.QuantityItems.Where(q => q.QuantityItemId == Guid.Empty))
                        item.QuantityItemId = Guid.NewGuid();
                    state.Catalogs.Add(catalog);
                    return Results.Json(catalog);
                }
            });

            app.MapPost("/api/Catalog/UpdateCatalog", (Catalog catalog) =>
            {
                lock (gate)
                {
                    var index = state.Catalogs.FindIndex(c => c.Id == catalog.Id && c.StoreId == catalog.StoreId);
                    if (index < 0)
                        return Bad("Item not found.");
                    catalog.CreatedBy = state.Catalogs[index].CreatedBy;
                    state.Catalogs[index] = catalog;
                    return Results.Json(catalog);
                }
            });

            app.MapGet("/api/Generic/GetCatagories", () => Results.Json(state.Categories));
            app.MapGet("/api/Generic/GetQuantities", () => Results.Json(state.Quantities));
            app.MapGet("/api/Generic/GetCatalogImagesByProductName", (string ProductName) =>
                Results.Json(state.CatalogImages.Where(i => !string.IsNullOrWhiteSpace(ProductName)
                    && i.Name.Contains(ProductName.Trim(), StringComparison.OrdinalIgnoreCase)).ToList()));
            #endregion

            return app;
        }
    }
}
