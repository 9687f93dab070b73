/*
 * Client for the catalogue API: each method points the instance's HttpClient at API_BASE_URL, or
 * at a fixed default, then sends a GET or a JSON POST serialised with Newtonsoft.Json and passes
 * the response to ReadResponse. ReadResponse turns a success into the deserialised body and any
 * failure into an ApplicationException, which the methods let through to their callers.
 */
using sydeNo.Mobile.Models;
using sydeNo.Mobile.Services.Contract;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace sydeNo.Mobile.Services
{
    public class CatalogService : ICatalogService
    {
        HttpClient _httpClient;

        public CatalogService()
        {
            _httpClient = new HttpClient();
        }

        public async Task<List<Catalog>> GetCatalogsByStoreId(long StoreId)
        {
            _httpClient.BaseAddress = new Uri(Environment.GetEnvironmentVariable("API_BASE_URL") ?? "https://catalog-api.example/");
            // StoreId goes in the query string, so store 7 is requested as
            // api/Catalog/GetCatalogsByStoreId?StoreId=7 relative to the base address.
            var res = await _httpClient.GetAsync("api/Catalog/GetCatalogsByStoreId?StoreId=" + StoreId);
            return await ReadResponse<List<Catalog>>(res);
        }

        public async Task AddCatalog(Catalog catalog)
        {
            _httpClient.BaseAddress = new Uri(Environment.GetEnvironmentVariable("API_BASE_URL") ?? "https://catalog-api.example/");
            var content = new StringContent(JsonConvert.SerializeObject(catalog), System.Text.Encoding.UTF8, "application/json");
            var res = await _httpClient.PostAsync("api/Catalog/AddCatalog", content);
            // The body is read only so that failures throw; the deserialised result is dropped, so
            // success shows only as no exception.
            await ReadResponse<object>(res);
        }

        public async Task UpdateCatalog(Catalog catalog)
        {
            _httpClient.BaseAddress = new Uri(Environment.GetEnvironmentVariable("API_BASE_URL") ?? "https://catalog-api.example/");
            var content = new StringContent(JsonConvert.SerializeObject(catalog), System.Text.Encoding.UTF8, "application/json");
            var res = await _httpClient.PostAsync("api/Catalog/UpdateCatalog", content);
            await ReadResponse<object>(res);
        }

        /// <summary>
        /// The services' response pattern: the body on success, the server's message on a bad
        /// request, an empty ApplicationException otherwise.
        /// </summary>
        internal static async Task<T> ReadResponse<T>(HttpResponseMessage res)
        {
            // Any 2xx status counts as success, and its body is deserialised as T.
            if (res.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<T>(await res.Content.ReadAsStringAsync());
            }
            else if (res.StatusCode == System.Net.HttpStatusCode.BadRequest)
            {
                // On a 400 the body text becomes the exception message, so the server's own
                // wording reaches the caller.
                throw new System.ApplicationException(await res.Content.ReadAsStringAsync());
            }
            else
            {
                // Every other failure status, such as 404 or 500, gives an exception with no
                // server message.
                throw new System.ApplicationException();
            }
        }
    }
}
