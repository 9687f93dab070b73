/*
 * Order detail record returned by the order calls in OrderService. It holds header fields about
 * the order and its customer, plus one OrderItemsDto per line item. Amounts and item counts are
 * strings on the order but numeric on the items.
 */
using System;
using System.Collections.Generic;

namespace sydeNo.Mobile.Models
{
    public class OrderDetailsDto
    {
        public long OrderId { get; set; }
        public string OrderNumber { get; set; }
        public string NumberOfItems { get; set; }
        public string OrderStatus { get; set; }
        public string OrderStatusColor { get; set; }
        public DateTime OrderedDateTime { get; set; }
        public string UserName { get; set; }
        public string UserPhoneNumber { get; set; }
        public string UserEmail { get; set; }
        public string UserAddress { get; set; }
        public string TotalAmount { get; set; }
        public string PaymentMode { get; set; }
        /// <summary>
        /// The lower-case name still binds to a JSON key of any casing, since Json.NET matches
        /// property names case-insensitively when reading.
        /// </summary>
        public List<OrderItemsDto> orderItemsDtos { get; set; }
    }

    public class OrderItemsDto
    {
        public long Id { get; set; }
        public long OrderId { get; set; }
        public string CatalogId { get; set; }
        public string ItemName { get; set; }
        public string Quantity { get; set; }
        public int NumberOfQuantityItems { get; set; }
        /// <summary>
        /// Numeric per-item amount, unlike the string TotalAmount on the order.
        /// </summary>
        public double TotalAmount { get; set; }
        public string ItemStatus { get; set; }
        public string ImageUrl { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; }
        public string ItemStatusColor { get; set; }
        public bool IsCancelBtnVisible { get; set; }
        public string QunXNoOfQun { get; set; }
    }
}
