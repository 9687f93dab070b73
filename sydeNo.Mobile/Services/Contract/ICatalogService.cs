/*
 * Contract for listing a store's catalog items and for adding or updating one item.
 */
using sydeNo.Mobile.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace sydeNo.Mobile.Services.Contract
{
    public interface ICatalogService
    {
        Task<List<Catalog>> GetCatalogsByStoreId(long StoreId);
        Task AddCatalog(Catalog catalog);
        Task UpdateCatalog(Catalog catalog);
    }
}
