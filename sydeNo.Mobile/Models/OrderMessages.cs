/*
 * Request bodies for order calls. UpdateOrderStatusDto is used for the accept, dispatch and
 * deliver posts. CancelOrderDto cancels a whole order, and CancelOrderItemDto cancels a single
 * item.
 */
namespace sydeNo.Mobile.Models
{
    public class UpdateOrderStatusDto
    {
        public string OrderNumber { get; set; }
        public string IssuedBy { get; set; }
    }

    public class CancelOrderDto
    {
        public long OrderId { get; set; }
        public int CancelledBy { get; set; }
        public string IssuedBy { get; set; }
    }

    public class CancelOrderItemDto
    {
        public long OrderItemId { get; set; }
        public int CancelledBy { get; set; }
        public string IssuedBy { get; set; }
    }
}
