/*
 * Contract implemented by IdentityService for phone verification, image upload, shop registration,
 * reading or updating limited shop settings, and fetching the shop image URL.
 */
using sydeNo.Mobile.Models;
using Plugin.Media.Abstractions;
using System.Threading.Tasks;

namespace sydeNo.Mobile.Services.Contract
{
    public interface IIdentityService
    {
        Task VerifyMobile(OtpDto otpDto);
        Task<UserData> VerifyMobileAndOtp(OtpDto otpDto);
        /// <summary>
        /// MediaFile comes from the Plugin.Media library; the result gives the stored URL and its
        /// Guid name.
        /// </summary>
        Task<BlobDataDto> UploadToBlob(MediaFile mediaFile);
        Task RegisterShopKeeper(ShopDetailsDto shopDetailsDto);
        Task<UpdateShopDetailsLimitedMessage> GetLimitedShopDetailsByStoreId(long StoreId);
        Task UpdateShopDetailsLimited(UpdateShopDetailsLimitedMessage updateShopDetailsLimitedMessage);
        Task<string> GetShopImageUrl(long StoreId);
    }
}
