/*
 * Enumerates two event names, SmsRecieved and LoadCurrentOrders, for shared use.
 */
namespace sydeNo.Mobile.Shared.Contract
{
    public enum Events
    {
        SmsRecieved,
        LoadCurrentOrders
    }
}
