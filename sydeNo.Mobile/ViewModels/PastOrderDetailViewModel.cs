/*
 * Loads one past order by its order number and copies its fields into bindable properties for a
 * detail page. The public constructor starts the load and returns at once; the properties fill in
 * as the service call completes, and IsPageVisible turns true in finally whether the load
 * succeeded, found nothing or failed. The item list's height is derived from a per-row height of
 * 82 multiplied by the item count. Errors are reported as alerts in the same way as in the order
 * list view model.
 */
using sydeNo.Mobile.Models;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace sydeNo.Mobile.ViewModels
{
    public class PastOrderDetailViewModel : BaseViewModel
    {
        /// <summary>
        /// Builds an instance without starting a load; being protected, only derived types can call
        /// it.
        /// </summary>
        protected PastOrderDetailViewModel()
        {
        }
        public PastOrderDetailViewModel(String OrderNumber)
        {
            // The returned task is wrapped by Task.FromResult and not awaited, so the constructor
            // does not wait for the fetch; exceptions are caught inside the method and reported by
            // alert.
            Task.FromResult(GetPastOrderByOrderNumber(OrderNumber));
        }
        #region "UI control properties"
        /// <summary>
        /// Starts false and is set true only in finally, so the page can stay hidden until the
        /// first load ends, whether it succeeded or failed.
        /// </summary>
        private bool _isPageVisible;
        public bool IsPageVisible
        {
            get { return _isPageVisible; }
            set
            {
                _isPageVisible = value;
                OnPropertyChanged("IsPageVisible");
            }
        }
        #endregion
        #region "Public properties"

        /// <summary>
        /// Plain auto-property with no change notification; it is set from the result but bindings
        /// are not told.
        /// </summary>
        public long OrderId
        {
            get;
            set;
        }

        private String _orderNumber;
        public String OrderNumber
        {
            get
            { return _orderNumber; }

            set
            {
                _orderNumber = value;
                OnPropertyChanged("OrderNumber");
            }
        }

        private String _orderStatus;
        public String OrderStatus
        {
            get
            { return _orderStatus; }

            set
            {
                _orderStatus = value;
                OnPropertyChanged("OrderStatus");
            }
        }

        private String _orderStatusColor;
        public String OrderStatusColor
        {
            get
            { return _orderStatusColor; }

            set
            {
                _orderStatusColor = value;
                OnPropertyChanged("OrderStatusColor");
            }
        }

        private String _numberOfItems;
        public String NumberOfItems
        {
            get
            { return _numberOfItems; }

            set
            {
                _numberOfItems = value;
                OnPropertyChanged("NumberOfItems");
            }
        }

        private DateTime _orderedDateTime;
        public DateTime OrderedDateTime
        {
            get
            { return _orderedDateTime; }

            set
            {
                _orderedDateTime = value;
                OnPropertyChanged("OrderedDateTime");
            }
        }

        private String _userName;
        public String UserName
        {
            get
            { return _userName; }

            set
            {
                _userName = value;
                OnPropertyChanged("UserName");
            }
        }

        private String _userPhoneNumber;
        public String UserPhoneNumber
        {
            get
            { return _userPhoneNumber; }

            set
            {
                _userPhoneNumber = value;
                OnPropertyChanged("UserPhoneNumber");
            }
        }

        private String _userEmail;
        public String UserEmail
        {
            get
            { return _userEmail; }

            set
            {
                _userEmail = value;
                OnPropertyChanged("UserEmail");
            }
        }

        private String _userAddress;
        public String UserAddress
        {
            get
            { return _userAddress; }

            set
            {
                _userAddress = value;
                OnPropertyChanged("UserAddress");
            }
        }

        private String _totalAmount;

        public String TotalAmount
        {
            get { return _totalAmount; }
            set
            {
                _totalAmount = value;
                OnPropertyChanged("TotalAmount");
            }
        }

        private String _paymentMode;

        public String PaymentMode
        {
            get { return _paymentMode; }
            set
            {
                _paymentMode = value;
                OnPropertyChanged("PaymentMode");
            }
        }

        /// <summary>
        /// 82 is the height of one item row; the load multiplies it by the item count.
        /// </summary>
        private int _orderItemsListHeight = 82;

        public int OrderItemsListHeight
        {
            get { return _orderItemsListHeight; }
            set
            {
                _orderItemsListHeight = value;
                OnPropertyChanged("OrderItemsListHeight");
            }
        }

        public ObservableCollection<OrderItemsDto> _orderItemsDtos;
        public ObservableCollection<OrderItemsDto> orderItemsDtos
        {
            get
            { return _orderItemsDtos; }

            set
            {
                _orderItemsDtos = value;
                OnPropertyChanged("orderItemsDtos");
            }
        }
        #endregion

        /// <summary>
        /// Gets details of past order by order number
        /// </summary>
        public async Task GetPastOrderByOrderNumber(String OrderNumber)
        {
            try
            {
                IsBusy = true;
                var result = await orderService.GetPastOrderByOrderNumber(OrderNumber);
                // A null result leaves every property at its default, and the page is still shown
                // by finally.
                if (result != null)
                {
                    OrderId = result.OrderId;
                    // The this prefix tells the property apart from the OrderNumber parameter of
                    // the same name; OrderId needs none.
                    this.OrderNumber = result.OrderNumber;
                    this.OrderStatus = result.OrderStatus;
                    this.OrderStatusColor = result.OrderStatusColor;
                    this.NumberOfItems = result.NumberOfItems;
                    this.OrderedDateTime = result.OrderedDateTime;
                    this.UserName = result.UserName;
                    this.UserEmail = result.UserEmail;
                    this.UserPhoneNumber = result.UserPhoneNumber;
                    this.UserAddress = result.UserAddress;
                    this.TotalAmount = result.TotalAmount;
                    this.PaymentMode = result.PaymentMode;
                    // The items are copied into a new collection; if result.orderItemsDtos is null
                    // the ObservableCollection constructor throws ArgumentNullException, which
                    // ends in the generic alert.
                    this.orderItemsDtos = new ObservableCollection<OrderItemsDto>(result.orderItemsDtos);
                    // Example: with 3 items the height goes from 82 to 246; with none it stays at
                    // 82, so the empty list keeps one row of space.
                    if (orderItemsDtos.Count > 0)
                    {
                        OrderItemsListHeight *= orderItemsDtos.Count;
                    }
                }
            }
            catch (ApplicationException aex)
            {
                // An ApplicationException with text is shown to the user as it is; a blank one
                // gets the standard apology.
                if (!String.IsNullOrWhiteSpace(aex.Message))
                {
                    await App.Current.MainPage.DisplayAlert("Alert!", aex.Message, "Ok");
                    return;
                }
                else
                {
                    await App.Current.MainPage.DisplayAlert("Alert!", "Sorry. We're experiencing some difficulties. Please try again later. 😊", "Ok");
                    return;
                }
            }
            catch (Exception ex)
            {
                await App.Current.MainPage.DisplayAlert("Alert!", "Sorry. We're experiencing some difficulties. Please try again later. 😊", "Ok");
                return;
            }
            finally
            {
                IsBusy = false;
                // Set here rather than after a successful load, so the page appears even after an
                // error alert or a null result.
                IsPageVisible = true;
            }
        }
    }
}
