/*
 * Lists a store's catalog items and filters them by name. The full list from the catalog service
 * is kept in CatalogsBackUp, and the bound Catalogs collection is always rebuilt from it, either
 * whole or filtered, so searching never loses items. The constructor starts the first load without
 * awaiting it, and UpdateMyCatalog sends one edited item back through the same service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using sydeNo.Mobile.Models;

namespace sydeNo.Mobile.ViewModels
{
    public class MyItemsViewModel : BaseViewModel
    {
        /// <summary>
        /// Public backing store for Catalogs; setting it directly skips the change notification
        /// that the Catalogs setter raises.
        /// </summary>
        public ObservableCollection<Catalog> _catalogs { get; set; }
        public ObservableCollection<Catalog> Catalogs
        {
            get
            {
                return _catalogs;
            }
            set
            {
                _catalogs = value;
                OnPropertyChanged(nameof(Catalogs));
            }
        }
        private List<Catalog> CatalogsBackUp = new List<Catalog>();

        public MyItemsViewModel(long StoreId)
        {
            Task.FromResult(GetCatalogsByStoreId(StoreId));
        }

        public async Task GetCatalogsByStoreId(long StoreId)
        {
            try
            {
                if (IsBusy)
                    return;
                IsBusy = true;

                //Get Data
                CatalogsBackUp = await catalogService.GetCatalogsByStoreId(StoreId);

                // On a null or empty result an alert is shown and Catalogs keeps whatever it held
                // before, which is null on the first load; the finally block still clears IsBusy.
                if (CatalogsBackUp == null || CatalogsBackUp.Count <= 0)
                {
                    await Application.Current.MainPage.DisplayAlert("Alert", "No Items Found", "Ok");
                    return;
                }
                
                Catalogs = new ObservableCollection<Catalog>(CatalogsBackUp);

            }
            catch (ApplicationException aex)
            {
                if (!string.IsNullOrWhiteSpace(aex.Message))
                    await Application.Current.MainPage.DisplayAlert("Alert!", aex.Message, "Ok");
                else
                    await Application.Current.MainPage.DisplayAlert("Alert!", "Sorry. We're experiencing some difficulties. Please try again later. 😊", "Ok");
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Alert!", "Sorry. We're experiencing some difficulties. Please try again later. 😊", "Ok");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Matching is a case-insensitive substring test on Name, so searching "RICE" keeps an item
        /// named "Basmati Rice". A null or empty search restores the full list, and nothing happens
        /// when no items have been loaded.
        /// </summary>
        public void SearchMyCatalog(string CatalogName)
        {
            IsBusy = false;

            if (CatalogsBackUp == null || CatalogsBackUp.Count <= 0)
                return;

            if (string.IsNullOrEmpty(CatalogName))
            {
                Catalogs = new ObservableCollection<Catalog>(CatalogsBackUp);
                return;
            }

            var filteredCatalogs = CatalogsBackUp.Where(e => e.Name.ToLower().Contains(CatalogName.ToLower())).ToList();
            Catalogs = new ObservableCollection<Catalog>(filteredCatalogs);
        }


        /// <summary>
        /// Only the service is called; neither CatalogsBackUp nor Catalogs is refreshed from it
        /// afterwards. A call made while IsBusy is set returns without sending anything, and that
        /// early return still clears IsBusy in the finally block.
        /// </summary>
        public async Task UpdateMyCatalog(Catalog catalog)
        {
            try
            {
                if (IsBusy)
                    return;
                IsBusy = true;

                await catalogService.UpdateCatalog(catalog);
            }
            catch (ApplicationException aex)
            {
                if (!string.IsNullOrWhiteSpace(aex.Message))
                    await Application.Current.MainPage.DisplayAlert("Alert!", aex.Message, "Ok");
                else
                    await Application.Current.MainPage.DisplayAlert("Alert!", "Sorry. We're experiencing some difficulties. Please try again later. 😊", "Ok");
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Alert!", "Sorry. We're experiencing some difficulties. Please try again later. 😊", "Ok");
            }
            finally
            {
                IsBusy = false;
            }
        }
    }


}
