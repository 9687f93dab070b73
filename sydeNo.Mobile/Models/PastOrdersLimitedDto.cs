/*
 * Summary row for a past order, field for field the same as CurrentOrdersLimitedDto.
 */
using System;

namespace sydeNo.Mobile.Models
{
    public class PastOrdersLimitedDto
    {
        public long OrderId { get; set; }
        public string OrderNumber { get; set; }
        public string NumberOfItems { get; set; }
        public DateTime OrderedDateTime { get; set; }
        public string OrderStatus { get; set; }
        public string OrderStatusColor { get; set; }
    }
}
