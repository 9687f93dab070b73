using sydeNo.Mobile.Services;
using sydeNo.Mobile.Services.Contract;
using System.ComponentModel;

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

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
