/*
 * Fetches the lookup data the item screens need from the catalog API: the images for a product
 * name, the category list and the quantity list. Each method points the one HttpClient at the
 * API_BASE_URL environment variable or a fixed fallback, sends a GET and hands the response to
 * CatalogService.ReadResponse for decoding. Because BaseAddress is set on every call, an instance
 * can serve only a single request.
 */
using sydeNo.Mobile.Models;
using sydeNo.Mobile.Services.Contract;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace sydeNo.Mobile.Services
{
    public class GenericService : IGenericService
    {
        HttpClient _httpClient;

        public GenericService()
        {
            _httpClient = new HttpClient();
        }

        public async Task<List<CatalogImagesDto>> GetCatalogImagesByProductName(string ProductName)
        {
            _httpClient.BaseAddress = new Uri(Environment.GetEnvironmentVariable("API_BASE_URL") ?? "https://catalog-api.example/");
            // The name is escaped for the query string, and a null name sends an empty value; for
            // example, Toned Milk goes out as Toned%20Milk.
            var res = await _httpClient.GetAsync("api/Generic/GetCatalogImagesByProductName?ProductName=" + Uri.EscapeDataString(ProductName ?? ""));
            return await CatalogService.ReadResponse<List<CatalogImagesDto>>(res);
        }

        public async Task<List<CategoryList>> GetCatagories()
        {
            _httpClient.BaseAddress = new Uri(Environment.GetEnvironmentVariable("API_BASE_URL") ?? "https://catalog-api.example/");
            var res = await _httpClient.GetAsync("api/Generic/GetCatagories");
            return await CatalogService.ReadResponse<List<CategoryList>>(res);
        }

        public async Task<List<QuantityList>> GetQuantities()
        {
            _httpClient.BaseAddress = new Uri(Environment.GetEnvironmentVariable("API_BASE_URL") ?? "https://catalog-api.example/");
            var res = await _httpClient.GetAsync("api/Generic/GetQuantities");
            return await CatalogService.ReadResponse<List<QuantityList>>(res);
        }
    }
}
