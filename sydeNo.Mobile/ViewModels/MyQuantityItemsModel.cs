/*
 * Holds one item's quantity row for binding, with prices, stock figures and threshold kept as
 * strings.
 */
using Newtonsoft.Json;
using System;

namespace sydeNo.Mobile.ViewModels
{
    public class MyQuantityItemsModel : BaseViewModel
    {
        /// <summary>
        /// These plain auto-properties raise no change notification, so a bound view shows the
        /// value present when it binds; only Quantity, IsAvailable and PictureUri below notify on
        /// change.
        /// </summary>
        public Guid TempId { get; set; }
        public string MRP { get; set; }
        public string SellingPrice { get; set; }

        public string AvailableStock { get; set; }
        public string RestockThreshold { get; set; }

        /// <summary>
        /// Quantity stays a string, so any parsing or range check is left to the code that reads
        /// it.
        /// </summary>
        private string quantity;
        public string Quantity
        {
            get
            {
                return quantity;
            }
            set
            {
                quantity = value;
                OnPropertyChanged(nameof(Quantity));
            }
        }

        private bool isAvailable;
        public bool IsAvailable
        {
            get
            {
                return isAvailable;
            }
            set
            {
                isAvailable = value;
                OnPropertyChanged(nameof(IsAvailable));
            }
        }

        private string pictureUri;
        public string PictureUri
        {
            get
            {
                return pictureUri;
            }
            set
            {
                pictureUri = value;
                OnPropertyChanged(nameof(PictureUri));
            }
        }
    }
}
