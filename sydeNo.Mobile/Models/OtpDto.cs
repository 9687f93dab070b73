/*
 * Body for both verification posts in IdentityService; AppHashKey is filled only on Android.
 */
namespace sydeNo.Mobile.Models
{
    public class OtpDto
    {
        public long Id { get; set; }
        public string PhoneNumber { get; set; }
        public int? OneTimePassword { get; set; }
        public string AppHashKey { get; set; }
    }
}
