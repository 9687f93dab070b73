/*
 * Product record with a list of quantity variants, each variant carrying its own prices, stock and
 * picture.
 */
using System;
using System.Collections.Generic;

namespace sydeNo.Mobile.Models
{
    public class Catalog
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }
        public int StoreId { get; set; }
        public int Tax { get; set; }
        public bool IsAvailable { get; set; }
        public bool IsValid { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        /// <summary>
        /// Each entry is one sellable quantity of the product. The list stays null unless it is set
        /// or deserialized.
        /// </summary>
        public List<QuantityItemsModel> QuantityItems { get; set; }
    }

    public class QuantityItemsModel
    {
        public Guid QuantityItemId { get; set; }
        public string Quantity { get; set; }
        /// <summary>
        /// Prices and stock counts are nullable, so a variant may carry none of them.
        /// </summary>
        public decimal? MRP { get; set; }
        public decimal? SellingPrice { get; set; }
        public int? AvailableStock { get; set; }
        public int? RestockThreshold { get; set; }
        public bool IsAvailable { get; set; }
        public string PictureUri { get; set; }
    }
}
