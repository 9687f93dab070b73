/*
 * Calls the orders API for a store's view of its orders: lists of current and past orders, the
 * details of one order, and the status changes accept, dispatch, deliver, and cancel one item or
 * all items. Each method points the shared client at API_BASE_URL, or at a built-in address when
 * that is unset, then sends one request and maps the status. A 2xx reply is deserialized with
 * Json.NET, a 400 throws ApplicationException with the body as its message, and anything else
 * throws ApplicationException without one. Every status-change call returns the order as an
 * OrderDetailsDto read from the reply, so a caller can refresh its view from the result.
 */
using sydeNo.Mobile.Models;
using sydeNo.Mobile.Services.Contract;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Net;
using System.IO;

namespace sydeNo.Mobile.Services
{
    public class OrderService : IOrderService
    {
        /// <summary>
        /// Created once per OrderService and shared by all calls; BaseAddress is reassigned before
        /// each request.
        /// </summary>
        HttpClient _httpClient;

        public OrderService()
        {
            _httpClient = new HttpClient();
        }

        public async Task<List<CurrentOrdersLimitedDto>> GetCurrentOrdersLimited(long StoreId)
        {
            _httpClient.BaseAddress = new Uri(Environment.GetEnvironmentVariable("API_BASE_URL") ?? " https://orders-api.example/");
            // Current orders for one store; the long id goes into the query string as plain
            // digits.
            var res = await _httpClient.GetAsync("api/OrderShopKeepers/GetCurrentOrdersByStoreId?StoreId=" + StoreId);
            if (res.IsSuccessStatusCode)
            {
                // A JSON array becomes a list of summary rows, and an empty array gives an empty
                // list.
                return JsonConvert.DeserializeObject<List<CurrentOrdersLimitedDto>>(await res.Content.ReadAsStringAsync());
            }
            else if (res.StatusCode == HttpStatusCode.BadRequest)
            {
                // Only a 400 reply surfaces server text: its body is read synchronously into the
                // exception message.
                string errorMessage = new StreamReader(res.Content.ReadAsStreamAsync().Result).ReadToEnd();
                throw new System.ApplicationException(errorMessage);
            }
            else
            {
                // Other failures, such as 404 or 500, do not keep the status code in the thrown
                // exception.
                throw new System.ApplicationException();
            }
        }

        public async Task<OrderDetailsDto> GetCurrentOrderByOrderNumber(string OrderNumber)
        {
            _httpClient.BaseAddress = new Uri(Environment.GetEnvironmentVariable("API_BASE_URL") ?? " https://orders-api.example/");
            // The order number is appended to the query exactly as given, without URL encoding.
            var res = await _httpClient.GetAsync("api/OrderShopKeepers/GetCurrentOrderByOrderNumber?OrderNumber=" + OrderNumber);
            if (res.IsSuccessStatusCode)
            {
                // The reply maps onto OrderDetailsDto, including its orderItemsDtos list of line
                // items.
                return JsonConvert.DeserializeObject<OrderDetailsDto>(await res.Content.ReadAsStringAsync());
            }
            else if (res.StatusCode == HttpStatusCode.BadRequest)
            {
                string errorMessage = new StreamReader(res.Content.ReadAsStreamAsync().Result).ReadToEnd();
                throw new System.ApplicationException(errorMessage);
            }
            else
            {
                throw new System.ApplicationException();
            }
        }

        public async Task<List<PastOrdersLimitedDto>> GetPastOrdersLimitedDto(long StoreId)
        {
            _httpClient.BaseAddress = new Uri(Environment.GetEnvironmentVariable("API_BASE_URL") ?? " https://orders-api.example/");
            // Same flow as the current-orders list, but against the past-orders endpoint and type.
            var res = await _httpClient.GetAsync("api/OrderShopKeepers/GetPastOrdersByStoreId?StoreId=" + StoreId);
            if (res.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<List<PastOrdersLimitedDto>>(await res.Content.ReadAsStringAsync());
            }
            else if (res.StatusCode == HttpStatusCode.BadRequest)
            {
                string errorMessage = new StreamReader(res.Content.ReadAsStreamAsync().Result).ReadToEnd();
                throw new System.ApplicationException(errorMessage);
            }
            else
            {
                throw new System.ApplicationException();
            }
        }

        public async Task<OrderDetailsDto> GetPastOrderByOrderNumber(string OrderNumber)
        {
            _httpClient.BaseAddress = new Uri(Environment.GetEnvironmentVariable("API_BASE_URL") ?? " https://orders-api.example/");
            // Past-order counterpart of GetCurrentOrderByOrderNumber, with the same reply shape.
            var res = await _httpClient.GetAsync("api/OrderShopKeepers/GetPastOrderByOrderNumber?OrderNumber=" + OrderNumber);
            if (res.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<OrderDetailsDto>(await res.Content.ReadAsStringAsync());
            }
            else if (res.StatusCode == HttpStatusCode.BadRequest)
            {
                string errorMessage = new StreamReader(res.Content.ReadAsStreamAsync().Result).ReadToEnd();
                throw new System.ApplicationException(errorMessage);
            }
            else
            {
                throw new System.ApplicationException();
            }
        }

        /// <summary>
        /// Posts the order number and issuer; the reply is the order after the change.
        /// </summary>
        public async Task<OrderDetailsDto> AcceptOrders(UpdateOrderStatusDto updateOrderStatusDto)
        {
            _httpClient.BaseAddress = new Uri(Environment.GetEnvironmentVariable("API_BASE_URL") ?? " https://orders-api.example/");
            // UpdateOrderStatusDto is serialized to UTF-8 JSON.
            var content = new StringContent(JsonConvert.SerializeObject(updateOrderStatusDto), System.Text.Encoding.UTF8, "application/json");
            var res = await _httpClient.PostAsync("api/OrderShopKeepers/AcceptOrders", content);
            if (res.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<OrderDetailsDto>(await res.Content.ReadAsStringAsync());
            }
            else if (res.StatusCode == HttpStatusCode.BadRequest)
            {
                string errorMessage = new StreamReader(res.Content.ReadAsStreamAsync().Result).ReadToEnd();
                throw new System.ApplicationException(errorMessage);
            }
            else
            {
                throw new System.ApplicationException();
            }
        }

        public async Task<OrderDetailsDto> DispatchOrders(UpdateOrderStatusDto updateOrderStatusDto)
        {
            _httpClient.BaseAddress = new Uri(Environment.GetEnvironmentVariable("API_BASE_URL") ?? " https://orders-api.example/");
            var content = new StringContent(JsonConvert.SerializeObject(updateOrderStatusDto), System.Text.Encoding.UTF8, "application/json");
            // Same body as AcceptOrders; only the endpoint differs.
            var res = await _httpClient.PostAsync("api/OrderShopKeepers/DispatchOrders", content);
            if (res.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<OrderDetailsDto>(await res.Content.ReadAsStringAsync());
            }
            else if (res.StatusCode == HttpStatusCode.BadRequest)
            {
                string errorMessage = new StreamReader(res.Content.ReadAsStreamAsync().Result).ReadToEnd();
                throw new System.ApplicationException(errorMessage);
            }
            else
            {
                throw new System.ApplicationException();
            }
        }

        public async Task<OrderDetailsDto> DeliverOrders(UpdateOrderStatusDto updateOrderStatusDto)
        {

            _httpClient.BaseAddress = new Uri(Environment.GetEnvironmentVariable("API_BASE_URL") ?? " https://orders-api.example/");
            var content = new StringContent(JsonConvert.SerializeObject(updateOrderStatusDto), System.Text.Encoding.UTF8, "application/json");
            // Same body again, sent to the deliver endpoint.
            var res = await _httpClient.PostAsync("api/OrderShopKeepers/DeliverOrders", content);
            if (res.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<OrderDetailsDto>(await res.Content.ReadAsStringAsync());
            }
            else if (res.StatusCode == HttpStatusCode.BadRequest)
            {
                string errorMessage = new StreamReader(res.Content.ReadAsStreamAsync().Result).ReadToEnd();
                throw new System.ApplicationException(errorMessage);
            }
            else
            {
                throw new System.ApplicationException();
            }
        }

        public async Task<OrderDetailsDto> CancelOrderItem(CancelOrderItemDto cancelOrderItemDto)
        {
            _httpClient.BaseAddress = new Uri(Environment.GetEnvironmentVariable("API_BASE_URL") ?? " https://orders-api.example/");
            // The body names the item id, who cancelled it as an int, and who issued the request.
            var content = new StringContent(JsonConvert.SerializeObject(cancelOrderItemDto), System.Text.Encoding.UTF8, "application/json");
            // Both cancel calls go to the OrderGeneric controller, not OrderShopKeepers.
            var res = await _httpClient.PostAsync("api/OrderGeneric/CancelOrderItem", content);
            if (res.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<OrderDetailsDto>(await res.Content.ReadAsStringAsync());
            }
            else if (res.StatusCode == HttpStatusCode.BadRequest)
            {
                string errorMessage = new StreamReader(res.Content.ReadAsStreamAsync().Result).ReadToEnd();
                throw new System.ApplicationException(errorMessage);
            }
            else
            {
                throw new System.ApplicationException();
            }
        }

        public async Task<OrderDetailsDto> CancelAllOrderItems(CancelOrderDto cancelOrderDto)
        {
            _httpClient.BaseAddress = new Uri(Environment.GetEnvironmentVariable("API_BASE_URL") ?? " https://orders-api.example/");
            var content = new StringContent(JsonConvert.SerializeObject(cancelOrderDto), System.Text.Encoding.UTF8, "application/json");
            // Cancels every item of the order named by OrderId and returns the updated order.
            var res = await _httpClient.PostAsync("api/OrderGeneric/CancelAllOrderItems", content);
            if (res.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<OrderDetailsDto>(await res.Content.ReadAsStringAsync());
            }
            else if (res.StatusCode == HttpStatusCode.BadRequest)
            {
                string errorMessage = new StreamReader(res.Content.ReadAsStreamAsync().Result).ReadToEnd();
                throw new System.ApplicationException(errorMessage);
            }
            else
            {
                throw new System.ApplicationException();
            }
        }
    }
}
