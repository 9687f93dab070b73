/*
 * Login result read by VerifyMobileAndOtp: a sign-in flag, a token, and the store's id, name and
 * address.
 */
namespace sydeNo.Mobile.Models
{
    public class UserData
    {
        public bool IsLoggedIn { get; set; }
        public string PhoneNumber { get; set; }
        public string Token { get; set; }
        /// <summary>
        /// StoreId is text here, while the service calls take it as a long.
        /// </summary>
        public string StoreId { get; set; }
        public string StoreName { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string MapLocation { get; set; }
    }
}
