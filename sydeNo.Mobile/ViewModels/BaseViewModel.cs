/*
 * Base of the view models: it hands out the service clients, raises property change notifications
 * for bindings and turns failures into alerts. Derived view models use IsBusy as a guard so that
 * only one of their server calls runs at a time.
 */
using sydeNo.Mobile.Services;
using sydeNo.Mobile.Services.Contract;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace sydeNo.Mobile.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        // Each use gives a new service: every service method sets HttpClient.BaseAddress, which
        // an HttpClient refuses once it has sent a request.
        public IIdentityService identityService => new IdentityService();
        public IOrderService orderService => new OrderService();
        public ICatalogService catalogService => new CatalogService();
        public IGenericService genericService => new GenericService();

        private bool isBusy;
        /// <summary>
        /// Derived view models return early while this is true and clear it in finally, so a second
        /// tap during a call is dropped rather than queued.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {
                isBusy = value;
                OnPropertyChanged(nameof(IsBusy));
            }
        }

        private string title;
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        /// <summary>
        /// The alert for a failed call: the server's message, else the apology.
        /// </summary>
        protected Task DisplayError(Exception ex)
        {
            // Any other exception, such as an HttpRequestException from a network failure, gets
            // the fixed apology instead.
            var message = ex is ApplicationException && !string.IsNullOrWhiteSpace(ex.Message) ? ex.Message : "Sorry. We're experiencing some difficulties. Please try again later. 😊";
            return Application.Current.MainPage.DisplayAlert("Alert!", message, "Ok");
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            // When no handler is attached, no binding is listening, so nothing is raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
