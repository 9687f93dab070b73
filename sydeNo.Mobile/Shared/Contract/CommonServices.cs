using Xamarin.Forms;

namespace sydeNo.Mobile.Shared.Contract
{
    /// <summary>
    /// The phone's own services, which the platform project registers with DependencyService.
    /// </summary>
    public static class CommonServices
    {
        public static string GetAppHashKey()
        {
            return DependencyService.Get<IGetAppHashKey>().GetAppHashKey();
        }

        public static void ListenToSmsRetriever()
        {
            DependencyService.Get<IListenToSmsRetriever>().ListenToSmsRetriever();
        }
    }
}
