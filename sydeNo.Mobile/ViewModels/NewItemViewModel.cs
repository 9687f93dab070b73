/*
 * Holds the form for adding or editing a catalogue item and its quantity variants, and submits it.
 * SaveCatalog checks the form first. For an edit it sends an update; otherwise it opens the image
 * page, which receives this same view model, and AddCatalog then sends the new item. Category and
 * quantity searches fetch their full lists once through LoadOnce and then filter them locally.
 * IsBusy guards these fetches and the submit, so only one of them runs at a time.
 */
using sydeNo.Mobile.Models;
using sydeNo.Mobile.Views;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace sydeNo.Mobile.ViewModels
{
    /// <summary>
    /// A catalogue item being added ("Next") or edited ("Update"), with its quantity variants.
    /// </summary>
    public class NewItemViewModel : BaseViewModel
    {
        // The height of one variant in the variants list
        public const int VariantHeight = 344;

        public string Id { get; set; }
        public string SubmitBtnName { get; set; }
        public int Tax { get; set; }
        public bool IsAvailable { get; set; }
        public bool IsValid { get; set; }

        private string productName;
        public string ProductName
        {
            get { return productName; }
            set
            {
                productName = value;
                OnPropertyChanged(nameof(ProductName));
            }
        }

        private string description;
        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        private string catagory;
        public string Catagory
        {
            get { return catagory; }
            set
            {
                catagory = value;
                OnPropertyChanged(nameof(Catagory));
            }
        }

        private bool disableNonEditableFields;
        public bool DisableNonEditableFields
        {
            get { return disableNonEditableFields; }
            set
            {
                disableNonEditableFields = value;
                OnPropertyChanged(nameof(DisableNonEditableFields));
            }
        }

        private int qDListHeight;
        public int QDListHeight
        {
            get { return qDListHeight; }
            set
            {
                qDListHeight = value;
                OnPropertyChanged(nameof(QDListHeight));
            }
        }

        private ObservableCollection<MyQuantityItemsModel> myQuantityItemsModels;
        public ObservableCollection<MyQuantityItemsModel> MyQuantityItemsModels
        {
            get { return myQuantityItemsModels; }
            set
            {
                myQuantityItemsModels = value;
                OnPropertyChanged(nameof(MyQuantityItemsModels));
                // Assigning a list recomputes the height, so the value must not be null; two
                // variants give 2 × 344 = 688.
                QDListHeight = VariantHeight * value.Count;
            }
        }

        private ObservableCollection<CategoryList> catagoryList;
        public ObservableCollection<CategoryList> CatagoryList
        {
            get { return catagoryList; }
            set
            {
                catagoryList = value;
                OnPropertyChanged(nameof(CatagoryList));
            }
        }
        /// <summary>
        /// The full category list from the server. It stays empty until a fetch returns items, and
        /// searches filter it instead of asking the server again.
        /// </summary>
        private List<CategoryList> CatagoryListBackUp = new List<CategoryList>();

        private ObservableCollection<QuantityList> quantityList;
        public ObservableCollection<QuantityList> QuantityList
        {
            get { return quantityList; }
            set
            {
                quantityList = value;
                OnPropertyChanged(nameof(QuantityList));
            }
        }
        private List<QuantityList> QuantityListBackUp = new List<QuantityList>();

        private ObservableCollection<CatalogImagesDto> catalogImagesList;
        public ObservableCollection<CatalogImagesDto> CatalogImagesList
        {
            get { return catalogImagesList; }
            set
            {
                catalogImagesList = value;
                OnPropertyChanged(nameof(CatalogImagesList));
            }
        }

        #region "Variants"
        public void AddNewVariant()
        {
            // The list must already be assigned. Adding to the collection bypasses the property
            // setter, so the height is recomputed by hand below. The new variant gets a fresh
            // TempId, a default picture and blank text fields, and starts out available.
            MyQuantityItemsModels.Add(new MyQuantityItemsModel
            {
                TempId = Guid.NewGuid(),
                PictureUri = "https://storage.example/catalog-images-dev/NoCatalogImage.png?sp=rl&sig=YOUR_SAS_SIGNATURE",
                Quantity = "",
                MRP = "",
                SellingPrice = "",
                AvailableStock = "",
                RestockThreshold = "",
                IsAvailable = true
            });
            QDListHeight = VariantHeight * MyQuantityItemsModels.Count;
        }

        public void DeleteNewVariant(MyQuantityItemsModel myQuantityItemsModel)
        {
            // Removal is by reference, so an item not in the list changes nothing; the height is
            // recomputed either way.
            MyQuantityItemsModels.Remove(myQuantityItemsModel);
            QDListHeight = VariantHeight * MyQuantityItemsModels.Count;
        }
        #endregion

        #region "Search"
        /// <summary>
        /// This is async void, so the caller cannot await it, and LoadOnce catches fetch failures
        /// so none escape. A search made while another fetch runs sees the kept list, which may
        /// still be empty.
        /// </summary>
        public async void SearchCatagories(string CatagoryName)
        {
            CatagoryListBackUp = await LoadOnce(CatagoryListBackUp, () => genericService.GetCatagories());
            CatagoryList = new ObservableCollection<CategoryList>(CatagoryListBackUp.Where(e => Matches(e.Name, CatagoryName)));
        }

        public async void SearchQuantities(string QuantityName)
        {
            QuantityListBackUp = await LoadOnce(QuantityListBackUp, () => genericService.GetQuantities());
            QuantityList = new ObservableCollection<QuantityList>(QuantityListBackUp.Where(e => Matches(e.Name, QuantityName)));
        }

        private static bool Matches(string name, string search)
        {
            // A case-insensitive substring match, where a null or empty search keeps every entry;
            // for example, dai matches Dairy but not Grocery.
            return string.IsNullOrEmpty(search) || (name ?? "").ToLower().Contains(search.ToLower());
        }

        /// <summary>
        /// Fetches a list from the server while none is kept yet
        /// </summary>
        private async Task<List<T>> LoadOnce<T>(List<T> backUp, Func<Task<List<T>>> load)
        {
            // A kept non-empty list is reused. An empty server answer leaves the list empty, so
            // the next search asks again. While busy, the kept list is returned unchanged.
            if (backUp.Count > 0 || IsBusy)
                return backUp;
            IsBusy = true;
            try
            {
                // A null answer counts as nothing fetched.
                return await load() ?? backUp;
            }
            catch (Exception ex)
            {
                await DisplayError(ex);
            }
            finally
            {
                IsBusy = false;
            }
            // Reached only after a failure that DisplayError has already shown.
            return backUp;
        }
        #endregion

        public async Task GetCatalogImagesByProductName()
        {
            // Passing a fresh empty list makes LoadOnce fetch on every call unless busy. An empty
            // result sets the image list to null rather than to an empty collection.
            var images = await LoadOnce(new List<CatalogImagesDto>(), () => genericService.GetCatalogImagesByProductName(ProductName));
            CatalogImagesList = images.Count > 0 ? new ObservableCollection<CatalogImagesDto>(images) : null;
        }

        /// <summary>
        /// Checks the item; "Next" goes on to its images, "Update" saves it
        /// </summary>
        public async Task SaveCatalog()
        {
            // All the text checks come first, so one alert covers every missing mandatory field,
            // including an empty variant list.
            if (string.IsNullOrWhiteSpace(Catagory) || string.IsNullOrWhiteSpace(ProductName) || MyQuantityItemsModels.Count == 0
                || MyQuantityItemsModels.Any(q => string.IsNullOrWhiteSpace(q.Quantity) || string.IsNullOrWhiteSpace(q.MRP) || string.IsNullOrWhiteSpace(q.SellingPrice)))
            {
                await Application.Current.MainPage.DisplayAlert("Alert!", "Please fill all mandatory (*) fields.", "Ok");
                return;
            }
            foreach (var q in MyQuantityItemsModels)
            {
                // Parsing uses the current culture, as Convert.ToDecimal in SubmitCatalog does, so
                // any value that passes here also converts there.
                if (!decimal.TryParse(q.MRP, out var mrp) || !decimal.TryParse(q.SellingPrice, out var sellingPrice))
                {
                    await Application.Current.MainPage.DisplayAlert("Alert!", "Please enter valid MRP and Selling Price of " + q.Quantity, "Ok");
                    return;
                }
                // Equal prices pass. An MRP of 50 with a selling price of 55 is rejected, and the
                // alert names the variant's quantity.
                if (sellingPrice > mrp)
                {
                    await Application.Current.MainPage.DisplayAlert("Alert!", "Selling Price of " + q.Quantity + " should not be greater than its MRP.", "Ok");
                    return;
                }
            }

            // Any name other than Update, including null, counts as a new item and leads to the
            // image page.
            if (SubmitBtnName == "Update")
                await SubmitCatalog(catalog => catalogService.UpdateCatalog(catalog), "Updated Successfully!");
            else
                await Application.Current.MainPage.Navigation.PushAsync(new AddCatalogImagePage(this));
        }

        public Task AddCatalog()
        {
            return SubmitCatalog(catalog => catalogService.AddCatalog(catalog), "Saved Successfully!");
        }

        /// <summary>
        /// Shared by add and update: builds the Catalog from the form and the stored UserData,
        /// sends it with the given call and shows the given message.
        /// </summary>
        private async Task SubmitCatalog(Func<Catalog, Task> submit, string message)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                var userData = Application.Current.Properties.ContainsKey("UserData") ? JsonConvert.DeserializeObject<UserData>(Application.Current.Properties["UserData"].ToString()) : null;

                // With no signed-in store, the apology is shown and nothing is sent.
                if (userData == null)
                {
                    await Application.Current.MainPage.DisplayAlert("Alert!", "Sorry. We're experiencing some difficulties. Please try again later. 😊", "Ok");
                    return;
                }

                // Blank stock fields become null, but a non-numeric stock value throws
                // FormatException here, before anything is sent, and ends in the apology alert.
                // Each variant's TempId becomes its QuantityItemId, and CreatedBy and ModifiedBy
                // both name the store.
                var catalog = new Catalog()
                {
                    Id = Id,
                    Name = ProductName,
                    Type = Catagory,
                    Description = Description,
                    StoreId = Convert.ToInt32(userData.StoreId),
                    Tax = Tax,
                    IsAvailable = IsAvailable,
                    IsValid = IsValid,
                    CreatedBy = "Store Id " + userData.StoreId,
                    ModifiedBy = "Store Id " + userData.StoreId,
                    QuantityItems = MyQuantityItemsModels.Select(q => new QuantityItemsModel()
                    {
                        QuantityItemId = q.TempId,
                        Quantity = q.Quantity,
                        MRP = Convert.ToDecimal(q.MRP),
                        SellingPrice = Convert.ToDecimal(q.SellingPrice),
                        AvailableStock = string.IsNullOrWhiteSpace(q.AvailableStock) ? (int?)null : Convert.ToInt32(q.AvailableStock),
                        RestockThreshold = string.IsNullOrWhiteSpace(q.RestockThreshold) ? (int?)null : Convert.ToInt32(q.RestockThreshold),
                        IsAvailable = q.IsAvailable,
                        PictureUri = q.PictureUri
                    }).ToList()
                };

                await submit(catalog);

                await Application.Current.MainPage.DisplayAlert("Alert!", message, "Ok");
                // Replacing MainPage drops the whole navigation stack, including the image page,
                // and opens a fresh main page.
                Application.Current.MainPage = new NavigationPage(new MainPage());
            }
            catch (Exception ex)
            {
                await DisplayError(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
