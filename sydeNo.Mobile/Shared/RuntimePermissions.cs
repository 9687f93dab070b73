using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using sydeNo.Mobile.Shared.Contract;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace sydeNo.Mobile.Shared
{
    public static class RuntimePermissions
    {
        /// <summary>
        /// Asks the user to allow a refused permission in the settings, and opens them on "Settings".
        /// </summary>
        public static async Task CheckPermissions(Permission permission)
        {
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);
            if (status == PermissionStatus.Granted)
                return;

            if (await Application.Current.MainPage.DisplayAlert(permission + " Permission", "Please allow the " + permission + " Permission in Settings.", "Settings", "Cancel"))
                DependencyService.Get<ILocSettings>().OpenSettings();
        }
    }
}
