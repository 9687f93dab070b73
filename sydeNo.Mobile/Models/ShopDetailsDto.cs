/*
 * Full shop registration record posted by IdentityService.RegisterShopKeeper. It covers owner,
 * timings, delivery limits, store image, location, bank and GST details.
 */
using System;

namespace sydeNo.Mobile.Models
{
    public class ShopDetailsDto
    {
        public string StoreName { get; set; }
        public string StoreOwnerName { get; set; }
        public string EmailId { get; set; }
        public string MobileNumber { get; set; }

        public string PanNumber { get; set; }
        public long? AadhaarNumber { get; set; }

        /// <summary>
        /// Opening and closing times are held as TimeSpan, which Json.NET writes as text such as
        /// 08:30:00.
        /// </summary>
        public TimeSpan StoreTimingsFrom { get; set; }
        public TimeSpan StoreTimingsTo { get; set; }
        /// <summary>
        /// A nullable byte, so the delivery time is either absent or in the range 0 to 255.
        /// </summary>
        public byte? DeliveryTime { get; set; }
        public double? DeliveryDistance { get; set; }

        public string StoreImageUrl { get; set; }
        /// <summary>
        /// Each uploaded file is kept as a URL plus a Guid name, the same pair that UploadToBlob
        /// returns in BlobDataDto.
        /// </summary>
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
    }
}
