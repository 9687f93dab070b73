/*
 * Groups the order-related enumerations as nested types, so they are named as
 * OrderEnums.ItemStatusEnum and so on.
 */
namespace sydeNo.Mobile.Models
{
    public class OrderEnums
    {
        public enum ItemStatusEnum
        {
            /// <summary>
            /// Values start at 1 in every enum here, so a default of 0 matches no member.
            /// </summary>
            Placed = 1,
            Cancelled = 2,
            Delivered = 3
        }

        public enum OrderStatusEnum
        {
            Pending = 1,
            Accepted = 2,
            Dispatched = 3,
            Delivered = 4,
            Cancelled = 5
        }

        public enum CancelOrderBy
        {
            User = 1,
            ShopKeeper = 2
        }

        public enum RefundStatus
        {
            Pending = 1,
            Refunded = 2
        }

        public enum PaymentStatusEnum
        {
            Success = 1,
            Processing = 2,
            Failed = 3
        }

        public enum PaymentModeEnum
        {
            CashOnDelivery = 1,
            Online = 2
        }
    }
}
