// Stand-in back end's state: what the seed file holds and the APIs keep, in memory.
using System;
using System.Collections.Generic;

namespace sydeNo.Server
{
    public class Seed
    {
        public List<Shop> Shops { get; set; } = new List<Shop>();
        public List<Order> Orders { get; set; } = new List<Order>();
        public List<NamedItem> Categories { get; set; } = new List<NamedItem>();
        public List<NamedItem> Quantities { get; set; } = new List<NamedItem>();
        public List<CatalogImage> CatalogImages { get; set; } = new List<CatalogImage>();
        public List<Catalog> Catalogs { get; set; } = new List<Catalog>();
    }

    public class Shop
    {
        public long StoreId { get; set; }
        public string StoreName { get; set; }
        public string StoreOwnerName { get; set; }
        public string EmailId { get; set; }
        public string MobileNumber { get; set; }
        public string PanNumber { get; set; }
        public long? AadhaarNumber { get; set; }
        public TimeSpan StoreTimingsFrom { get; set; }
        public TimeSpan StoreTimingsTo { get; set; }
        public byte DeliveryTime { get; set; }
        public double DeliveryDistance { get; set; }
        public bool IsActive { get; set; } = true;
        public string StoreImageUrl { get; set; }
        public Guid StoreImageBlobName { get; set; }
        public string MapLocation { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string LandMark { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public long PinCode { get; set; }
        public long BankAccountNumber { get; set; }
        public string BankAccountHolderName { get; set; }
        public string IfscCode { get; set; }
        public string GstRegistrationNumber { get; set; }
        public string GstNumber { get; set; }
        public string GstFileUrl { get; set; }
        public Guid GstFileBlobName { get; set; }
        public string ModifiedBy { get; set; }
    }

    public class ShopLimited
    {
        public long StoreId { get; set; }
        public TimeSpan StoreTimingsFrom { get; set; }
        public TimeSpan StoreTimingsTo { get; set; }
        public byte DeliveryTime { get; set; }
        public double DeliveryDistance { get; set; }
        public bool IsActive { get; set; }
        public string ModifiedBy { get; set; }
    }

    public class Order
    {
        public long OrderId { get; set; }
        public string OrderNumber { get; set; }
        public long StoreId { get; set; }
        public DateTime OrderedDateTime { get; set; }
        public string OrderStatus { get; set; }
        public string UserName { get; set; }
        public string UserPhoneNumber { get; set; }
        public string UserEmail { get; set; }
        public string UserAddress { get; set; }
        public string PaymentMode { get; set; }
        public List<OrderItem> Items { get; set; } = new List<OrderItem>();
        public string ModifiedBy { get; set; }
    }

    public class OrderItem
    {
        public long Id { get; set; }
        public string CatalogId { get; set; }
        public string ItemName { get; set; }
        public string Quantity { get; set; }
        public int NumberOfQuantityItems { get; set; }
        public double Price { get; set; }
        public string ItemStatus { get; set; } = "Placed";
        public string ImageUrl { get; set; }
        public string CancelledBy { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; }
    }

    public class NamedItem
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }

    public class CatalogImage : NamedItem
    {
        public string ImageUrl { get; set; }
    }

    public class Catalog
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }
        public int StoreId { get; set; }
        public int Tax { get; set; }
        public bool IsAvailable { get; set; }
        public bool IsValid { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public List<QuantityItem> QuantityItems { get; set; } = new List<QuantityItem>();
    }

    public class QuantityItem
    {
        public Guid QuantityItemId { get; set; }
        public string Quantity { get; set; }
        public decimal? MRP { get; set; }
        public decimal? SellingPrice { get; set; }
        public int? AvailableStock { get; set; }
        public int? RestockThreshold { get; set; }
        public bool IsAvailable { get; set; }
        public string PictureUri { get; set; }
    }

    // Requests
    public class OtpRequest
    {
        public string PhoneNumber { get; set; }
        public int? OneTimePassword { get; set; }
        public string AppHashKey { get; set; }
    }

    public class OrderStatusRequest
    {
        public string OrderNumber { get; set; }
        public string IssuedBy { get; set; }
    }

    public class CancelRequest
    {
        public long OrderId { get; set; }
        public long OrderItemId { get; set; }
        public int CancelledBy { get; set; }
        public string IssuedBy { get; set; }
    }
}
