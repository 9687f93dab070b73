/*
 * Declares asynchronous order operations: listing current and past orders for a store id, fetching
 * one order's details by order number, and updating status or cancelling, where every update
 * returns an OrderDetailsDto.
 */
using sydeNo.Mobile.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace sydeNo.Mobile.Services.Contract
{
    public interface IOrderService
    {
        Task<List<CurrentOrdersLimitedDto>> GetCurrentOrdersLimited(long StoreId);
        Task<OrderDetailsDto> GetCurrentOrderByOrderNumber(string OrderNumber);
        Task<List<PastOrdersLimitedDto>> GetPastOrdersLimitedDto(long StoreId);
        Task<OrderDetailsDto> GetPastOrderByOrderNumber(string OrderNumber);
        /// <summary>
        /// Accepting, dispatching and delivering all take the same UpdateOrderStatusDto shape.
        /// </summary>
        Task<OrderDetailsDto> AcceptOrders(UpdateOrderStatusDto updateOrderStatusDto);
        Task<OrderDetailsDto> DispatchOrders(UpdateOrderStatusDto updateOrderStatusDto);
        Task<OrderDetailsDto> DeliverOrders(UpdateOrderStatusDto updateOrderStatusDto);
        Task<OrderDetailsDto> CancelOrderItem(CancelOrderItemDto cancelOrderItemDto);
        Task<OrderDetailsDto> CancelAllOrderItems(CancelOrderDto cancelOrderDto);
    }
}
