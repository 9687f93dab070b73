// Stand-in for Xamarin.Essentials on the stand-in phone (the served package's netstandard build
// throws there): Launcher and Geolocation only, the two parts the app calls.
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        /// <summary>Hands the URI to the platform, as the phone opens the dialler or the maps app.</summary>
        public static Task OpenAsync(Uri uri)
        {
            Xamarin.Forms.Device.OpenUri(uri);
            return Task.CompletedTask;
        }
    }

    public class Location
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public static class Geolocation
    {
        /// <summary>The phone's last known position, "LAT,LNG" in PHONE_LOCATION; null when it has none.</summary>
        public static Task<Location> GetLastKnownLocationAsync()
        {
            var parts = (Environment.GetEnvironmentVariable("PHONE_LOCATION") ?? "").Split(',');
            if (parts.Length != 2)
                return Task.FromResult<Location>(null);
            return Task.FromResult(new Location
            {
                Latitude = double.Parse(parts[0], CultureInfo.InvariantCulture),
                Longitude = double.Parse(parts[1], CultureInfo.InvariantCulture)
            });
        }
    }
}
