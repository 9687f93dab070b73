/*
 * Contract for looking up catalog images by product name and for fetching the category and
 * quantity lists.
 */
using sydeNo.Mobile.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace sydeNo.Mobile.Services.Contract
{
    public interface IGenericService
    {
        Task<List<CatalogImagesDto>> GetCatalogImagesByProductName(string ProductName);
        Task<List<CategoryList>> GetCatagories();
        Task<List<QuantityList>> GetQuantities();
    }
}
