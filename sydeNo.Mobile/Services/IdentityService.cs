/*
 * Calls the identity API over HTTP for phone verification, shop image upload, shop registration
 * and shop settings. Every method sets the shared client's base address, sends one request, and
 * maps the reply the same way. A success status returns the body, deserialized with Json.NET where
 * a type is expected. A 400 Bad Request throws ApplicationException carrying the response body as
 * its message, and any other status throws ApplicationException with no message. JSON bodies are
 * sent as UTF-8 with an application/json content type, so callers can read the server's text from
 * the exception message on 400.
 */
using System;
using System.Net.Http;
using System.Net;
using sydeNo.Mobile.Models;
using Newtonsoft.Json;
using System.Threading.Tasks;
using sydeNo.Mobile.Services.Contract;
using System.IO;
using System.Net.Http.Headers;
using Plugin.Media.Abstractions;
using sydeNo.Mobile.Shared.Contract;
using Xamarin.Forms;

namespace sydeNo.Mobile.Services
{
    public class IdentityService : IIdentityService
    {
        /// <summary>
        /// One client per service instance, shared by every call below; its BaseAddress is assigned
        /// again on each call.
        /// </summary>
        HttpClient _httpClient;
        public IdentityService()
        {
            _httpClient = new HttpClient();
        }

        public async Task VerifyMobile(OtpDto otpDto)
        {
            // Only Android builds fill the hash key, read from CommonServices; on other platforms
            // the field is sent as it was passed in.
            if (Device.RuntimePlatform == "Android")
            {
                otpDto.AppHashKey = CommonServices.GetAppHashKey();
            }

            // The API_BASE_URL environment variable is used when set; otherwise the built-in
            // address applies.
            _httpClient.BaseAddress = new Uri(Environment.GetEnvironmentVariable("API_BASE_URL") ?? "https://identity-api.example/");
            var content = new StringContent(JsonConvert.SerializeObject(otpDto),
              System.Text.Encoding.UTF8, "application/json");

            // The relative path is resolved against BaseAddress.
            var res = await _httpClient.PostAsync("api/Auth/VerifyMobile", content);
            if (res.IsSuccessStatusCode)
            {
                // No body is read on success, and the method completes without a result.
                return;
            }
            else if (res.StatusCode == HttpStatusCode.BadRequest)
            {
                // On 400 the body is read synchronously and becomes the exception message, such as
                // a validation text from the server.
                string errorMessage = new StreamReader(res.Content.ReadAsStreamAsync().Result).ReadToEnd();
                throw new System.ApplicationException(errorMessage);
            }
            else
            {
                // Any other failure, such as 401 or 500, gives an exception that carries neither
                // the status nor the body.
                throw new System.ApplicationException();
            }

        }

        public async Task<UserData> VerifyMobileAndOtp(OtpDto otpDto)
        {
            _httpClient.BaseAddress = new Uri(Environment.GetEnvironmentVariable("API_BASE_URL") ?? "https://identity-api.example/");
            var content = new StringContent(JsonConvert.SerializeObject(otpDto),
              System.Text.Encoding.UTF8, "application/json");
            // Same request shape as VerifyMobile, but AppHashKey is not set here.
            var res = await _httpClient.PostAsync("api/Auth/VerifyMobileAndOtp", content);
            if (res.IsSuccessStatusCode)
            {
                // A 2xx body is turned into UserData; an empty body gives null from Json.NET.
                return JsonConvert.DeserializeObject<UserData>(await res.Content.ReadAsStringAsync());
            }
            else if (res.StatusCode == HttpStatusCode.BadRequest)
            {
                string errorMessage = new StreamReader(res.Content.ReadAsStreamAsync().Result).ReadToEnd();
                throw new System.ApplicationException(errorMessage);
            }
            else
            {
                throw new System.ApplicationException();
            }

        }

        public async Task<BlobDataDto> UploadToBlob(MediaFile mediaFile)
        {
            _httpClient.BaseAddress = new Uri(Environment.GetEnvironmentVariable("API_BASE_URL") ?? "https://identity-api.example/");

            var content = new MultipartFormDataContent();
            // Sends the picture as one multipart part named file, with the device path as the file
            // name. Both names are wrapped in quotes by hand.
            content.Add(new StreamContent(mediaFile.GetStream()), "\"file\"", "\"" + mediaFile.Path + "\"");

            HttpResponseMessage res;
            // Disposing the multipart content after the post also disposes its stream content and
            // the media stream inside it.
            using (content)
                res = await _httpClient.PostAsync("api/Auth/UploadShopImages", content);

            if (res.IsSuccessStatusCode)
            {
                // The reply is read as BlobDataDto, giving the stored URL and its Guid name.
                return JsonConvert.DeserializeObject<BlobDataDto>(await res.Content.ReadAsStringAsync());
            }
            else if (res.StatusCode == HttpStatusCode.BadRequest)
            {
                string errorMessage = new StreamReader(res.Content.ReadAsStreamAsync().Result).ReadToEnd();
                throw new System.ApplicationException(errorMessage);
            }
            else
            {
                throw new System.ApplicationException();
            }
        }

        public async Task RegisterShopKeeper(ShopDetailsDto shopDetailsDto)
        {
            _httpClient.BaseAddress = new Uri(Environment.GetEnvironmentVariable("API_BASE_URL") ?? "https://identity-api.example/");
            var content = new StringContent(JsonConvert.SerializeObject(shopDetailsDto),
              System.Text.Encoding.UTF8, "application/json");

            // Posts the whole ShopDetailsDto as JSON; nothing is returned on success.
            var res = await _httpClient.PostAsync("api/Auth/RegisterShopKeeper", content);
            if (res.IsSuccessStatusCode)
            {
                return;
            }
            else if (res.StatusCode == HttpStatusCode.BadRequest)
            {
                string errorMessage = new StreamReader(res.Content.ReadAsStreamAsync().Result).ReadToEnd();
                throw new System.ApplicationException(errorMessage);
            }
            else
            {
                throw new System.ApplicationException();
            }
        }

        public async Task<UpdateShopDetailsLimitedMessage> GetLimitedShopDetailsByStoreId(long StoreId)
        {
            _httpClient.BaseAddress = new Uri(Environment.GetEnvironmentVariable("API_BASE_URL") ?? "https://identity-api.example/");
            // The store id is appended to the query string in its default text form, so 42 gives
            // StoreId=42.
            var res = await _httpClient.GetAsync("api/Auth/GetLimitedShopDetailsByStoreId?StoreId=" + StoreId);
            if (res.IsSuccessStatusCode)
            {
                // The reply maps onto the limited settings shape that UpdateShopDetailsLimited
                // later posts back.
                return JsonConvert.DeserializeObject<UpdateShopDetailsLimitedMessage>(await res.Content.ReadAsStringAsync());
            }
            else if (res.StatusCode == HttpStatusCode.BadRequest)
            {
                string errorMessage = new StreamReader(res.Content.ReadAsStreamAsync().Result).ReadToEnd();
                throw new System.ApplicationException(errorMessage);
            }
            else
            {
                throw new System.ApplicationException();
            }
        }

        public async Task UpdateShopDetailsLimited(UpdateShopDetailsLimitedMessage updateShopDetailsLimitedMessage)
        {
            _httpClient.BaseAddress = new Uri(Environment.GetEnvironmentVariable("API_BASE_URL") ?? "https://identity-api.example/");
            var content = new StringContent(JsonConvert.SerializeObject(updateShopDetailsLimitedMessage),
              System.Text.Encoding.UTF8, "application/json");

            // Sends the edited settings back; success returns nothing.
            var res = await _httpClient.PostAsync("api/Auth/UpdateShopDetailsLimited", content);
            if (res.IsSuccessStatusCode)
            {
                return;
            }
            else if (res.StatusCode == HttpStatusCode.BadRequest)
            {
                string errorMessage = new StreamReader(res.Content.ReadAsStreamAsync().Result).ReadToEnd();
                throw new System.ApplicationException(errorMessage);
            }
            else
            {
                throw new System.ApplicationException();
            }
        }

        public async Task<string> GetShopImageUrl(long StoreId)
        {
            _httpClient.BaseAddress = new Uri(Environment.GetEnvironmentVariable("API_BASE_URL") ?? "https://identity-api.example/");
            var res = await _httpClient.GetAsync("api/Auth/GetStoreImageUrlByStoreId?StoreId=" + StoreId);

            if (res.IsSuccessStatusCode)
            {
                // The body is returned as raw text and is not deserialized.
                return await res.Content.ReadAsStringAsync();
            }
            else if (res.StatusCode == HttpStatusCode.BadRequest)
            {
                string errorMessage = new StreamReader(res.Content.ReadAsStreamAsync().Result).ReadToEnd();
                throw new System.ApplicationException(errorMessage);
            }
            else
            {
                throw new System.ApplicationException();
            }
        }
    }
}
