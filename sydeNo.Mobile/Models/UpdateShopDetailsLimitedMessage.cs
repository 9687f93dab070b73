/*
 * Holds the URL and Guid name returned by an upload, and the subset of shop settings that can be
 * read and updated on their own.
 */
using System;

namespace sydeNo.Mobile.Models
{
    //Blob
    public class BlobDataDto
    {
        public string BlobUrl { get; set; }
        public Guid BlobName { get; set; }
    }

    //Profile Update
    public class UpdateShopDetailsLimitedMessage
    {
        public long StoreId { get; set; }
        public TimeSpan StoreTimingsFrom { get; set; }
        public TimeSpan StoreTimingsTo { get; set; }
        /// <summary>
        /// Not nullable here, unlike in ShopDetailsDto, so a missing JSON value reads as 0.
        /// </summary>
        public byte DeliveryTime { get; set; }
        public double DeliveryDistance { get; set; }
        public bool IsActive { get; set; }
        public string ModifiedBy { get; set; }
    }
}
