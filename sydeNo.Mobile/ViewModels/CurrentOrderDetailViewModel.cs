/*
 * Loads one current order and drives its status changes from the shop keeper's side. Every server
 * call, including the first load, goes through PerformOrderAction. That method copies the returned
 * order into the inherited display properties and then derives the button names, enablement and
 * heights from the new status. The server's answer decides what the page shows after each action.
 */
using sydeNo.Mobile.Models;
using sydeNo.Mobile.Shared;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using static sydeNo.Mobile.Models.OrderEnums;

namespace sydeNo.Mobile.ViewModels
{
    /// <summary>
    /// A current order's details, as PastOrderDetailViewModel shows a past one, with the buttons
    /// that move it on: Accept, Dispatch, Deliver, and Cancel All.
    /// </summary>
    public class CurrentOrderDetailViewModel : PastOrderDetailViewModel
    {
        public CurrentOrderDetailViewModel(String OrderNumber)
        {
            // Starts the load without waiting for it. IsPageVisible becomes true only once the
            // load ends, whether it succeeded, failed or was skipped as busy.
            Task.FromResult(GetCurrentOrderByOrderNumber(OrderNumber));
        }

        #region "UI control properties"
        private String _genericBtnName;
        public String GenericBtnName
        {
            get { return _genericBtnName; }
            set
            {
                _genericBtnName = value;
                OnPropertyChanged("GenericBtnName");
            }
        }

        public String GenericBtnColor { get; } = ColorSettings.ButtonEnable;

        private bool _isgenericBtnEnabled;
        public bool IsgenericBtnEnabled
        {
            get { return _isgenericBtnEnabled; }
            set
            {
                _isgenericBtnEnabled = value;
                OnPropertyChanged("IsgenericBtnEnabled");
            }
        }

        public String CancelAllBtnName { get; } = "Cancel All";

        public String CancelAllBtnColor { get; } = "Red";

        private bool _isCancelAllBtnEnabled;
        public bool IsCancelAllBtnEnabled
        {
            get { return _isCancelAllBtnEnabled; }
            set
            {
                _isCancelAllBtnEnabled = value;
                OnPropertyChanged("IsCancelAllBtnEnabled");
            }
        }

        private int _orderStatusStackHeight;
        public int OrderStatusStackHeight
        {
            get { return _orderStatusStackHeight; }
            set
            {
                _orderStatusStackHeight = value;
                OnPropertyChanged("OrderStatusStackHeight");
            }
        }
        #endregion

        /// <summary>
        /// Gets details of current order by order number
        /// </summary>
        public async Task GetCurrentOrderByOrderNumber(String OrderNumber)
        {
            await PerformOrderAction(() => orderService.GetCurrentOrderByOrderNumber(OrderNumber));
            IsPageVisible = true;
        }

        /// <summary>
        /// Moves the order one step on: Pending -> Accepted -> Dispatched -> Delivered
        /// </summary>
        public Task PerformGenericBtnAction()
        {
            var updateOrderStatusDto = new UpdateOrderStatusDto { OrderNumber = OrderNumber, IssuedBy = IssuedBy() };
            if (OrderStatus == OrderStatusEnum.Pending.ToString())
                return PerformOrderAction(() => orderService.AcceptOrders(updateOrderStatusDto));
            if (OrderStatus == OrderStatusEnum.Accepted.ToString())
                return PerformOrderAction(() => orderService.DispatchOrders(updateOrderStatusDto));
            // Every status other than Pending or Accepted asks for delivery. The button is enabled
            // for Dispatched but disabled for any later state.
            return PerformOrderAction(() => orderService.DeliverOrders(updateOrderStatusDto));
        }

        public Task CancelOrderItem(long OrderItemId)
        {
            // CancelledBy carries the numeric value of the ShopKeeper member, and IssuedBy tags
            // the request with the store.
            var cancelOrderItemDto = new CancelOrderItemDto { OrderItemId = OrderItemId, CancelledBy = (int)CancelOrderBy.ShopKeeper, IssuedBy = IssuedBy() };
            return PerformOrderAction(() => orderService.CancelOrderItem(cancelOrderItemDto));
        }

        public Task CancelAllOrder()
        {
            var cancelOrderDto = new CancelOrderDto { OrderId = OrderId, CancelledBy = (int)CancelOrderBy.ShopKeeper, IssuedBy = IssuedBy() };
            return PerformOrderAction(() => orderService.CancelAllOrderItems(cancelOrderDto));
        }

        /// <summary>
        /// A maps URL with directions to the customer's address
        /// </summary>
        public Task<string> BuildGMapAddress()
        {
            // The address is escaped for the query, and a null address sends an empty destination.
            return Task.FromResult("https://www.google.com/maps/dir/?api=1&destination=" + Uri.EscapeDataString(UserAddress ?? ""));
        }

        private string IssuedBy()
        {
            var userData = Application.Current.Properties.ContainsKey("UserData") ? JsonConvert.DeserializeObject<UserData>(Application.Current.Properties["UserData"].ToString()) : null;
            // Without stored UserData the result is just "Store Id " with nothing after it, and
            // the request is still sent.
            return "Store Id " + userData?.StoreId;
        }

        /// <summary>
        /// Runs a call of the order service and shows the order it returns
        /// </summary>
        private async Task PerformOrderAction(Func<Task<OrderDetailsDto>> action)
        {
            // A call that arrives while another is running is dropped silently, so two quick taps
            // send only one status change.
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                var result = await action();
                // A null result leaves the page as it was. The fields are copied one by one, so an
                // exception partway through leaves the earlier ones updated.
                if (result != null)
                {
                    OrderId = result.OrderId;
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
                    // A null item list makes the ObservableCollection constructor throw, which
                    // ends in the apology alert.
                    this.orderItemsDtos = new ObservableCollection<OrderItemsDto>(result.orderItemsDtos);
                    // Each item gets 82 units of height, with at least one row: 3 items give 246,
                    // and an empty order gives 82.
                    OrderItemsListHeight = 82 * Math.Max(1, orderItemsDtos.Count);

                    var isPending = OrderStatus == OrderStatusEnum.Pending.ToString();
                    var isAccepted = OrderStatus == OrderStatusEnum.Accepted.ToString();
                    var isDispatched = OrderStatus == OrderStatusEnum.Dispatched.ToString();
                    // Pending shows Accept with Cancel All enabled, Accepted shows Dispatch with
                    // Cancel All enabled, and Dispatched shows Deliver with Cancel All disabled.
                    // Any other status keeps the Deliver label but disables it and collapses the
                    // status stack to height 0.
                    GenericBtnName = isPending ? "Accept" : isAccepted ? "Dispatch" : "Deliver";
                    IsgenericBtnEnabled = isPending || isAccepted || isDispatched;
                    IsCancelAllBtnEnabled = isPending || isAccepted;
                    OrderStatusStackHeight = IsgenericBtnEnabled ? 50 : 0;
                }
            }
            catch (Exception ex)
            {
                // Failures are shown here, not rethrown, so callers of these Task methods never
                // see them.
                await DisplayError(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
