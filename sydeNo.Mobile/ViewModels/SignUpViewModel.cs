/*
 * Collects a shop keeper's registration and sends it in one request. Plain properties hold the
 * typed text. The map side keeps one draggable pin, which a map tap, a pin drag or the phone's
 * last known position can move, and it stores the pin's coordinates. RegisterShopKeeper converts
 * the text fields to the DTO's types, sends them and, on success, sends the user to sign in by
 * mobile number.
 */
using sydeNo.Mobile.Models;
using sydeNo.Mobile.Views.Auth;
using Plugin.Media.Abstractions;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace sydeNo.Mobile.ViewModels
{
    /// <summary>
    /// The shop keeper's sign-up, shared by the shop, address, bank and GST details pages.
    /// </summary>
    public class SignUpViewModel : BaseViewModel
    {
        #region "Shop details"
        public string StoreName { get; set; }
        public string StoreOwnerName { get; set; }
        public string EmailId { get; set; }
        public string MobileNumber { get; set; }
        public string PanNumber { get; set; }
        public string AadhaarNumber { get; set; }
        public TimeSpan StoreTimingsFrom { get; set; }
        public TimeSpan StoreTimingsTo { get; set; }
        public string DeliveryTime { get; set; }
        public string DeliveryDistance { get; set; }
        public string StoreImageUrl { get; set; }
        public Guid StoreImageBlobName { get; set; }
        #endregion

        #region "Address details"
        private string _mapLocation;
        public string MapLocation
        {
            get { return _mapLocation; }
            set
            {
                _mapLocation = value;
                OnPropertyChanged(nameof(MapLocation));
            }
        }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string LandMark { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string PinCode { get; set; }

        private MapSpan _region;
        public MapSpan Region
        {
            get { return _region; }
            set
            {
                _region = value;
                OnPropertyChanged(nameof(Region));
            }
        }
        /// <summary>
        /// SetLocation keeps at most one pin in this collection.
        /// </summary>
        public ObservableCollection<Pin> Pins { get; } = new ObservableCollection<Pin>();
        public ICommand MapClickedCommand { get; }
        public ICommand PinDragEndCommand { get; }
        #endregion

        #region "Bank and GST details"
        public string BankAccountNumber { get; set; }
        public string BankAccountHolderName { get; set; }
        public string IfscCode { get; set; }
        public string GstRegistrationNumber { get; set; }
        public string GstNumber { get; set; }
        public string GstFileUrl { get; set; }
        public Guid GstFileBlobName { get; set; }
        #endregion

        public SignUpViewModel()
        {
            // Map taps pass a Position and pin drags pass a Pin. Both end in SetLocation, so the
            // stored coordinates always follow the pin.
            MapClickedCommand = new Command<Position>(SetLocation);
            PinDragEndCommand = new Command<Pin>(pin => SetLocation(pin.Position));
        }

        /// <summary>
        /// Puts the pin at the phone's last known position
        /// </summary>
        public async void DefaultLocation()
        {
            try
            {
                // With no cached location the result is null, and reading Latitude throws, so the
                // user sees the apology alert instead of a pin. Because the method is async void,
                // every failure has to be caught here.
                var location = await Geolocation.GetLastKnownLocationAsync();
                SetLocation(new Position(location.Latitude, location.Longitude));
            }
            catch (Exception ex)
            {
                await DisplayError(ex);
            }
        }

        /// <summary>
        /// Keeps the chosen position, shows it as text and moves the one draggable pin there
        /// </summary>
        private void SetLocation(Position position)
        {
            Latitude = position.Latitude;
            Longitude = position.Longitude;
            // Invariant culture keeps a dot as the decimal separator; for example, 12.9715987,
            // 77.5945627 shows as 12.971599, 77.594563.
            MapLocation = string.Format(CultureInfo.InvariantCulture, "{0:0.000000}, {1:0.000000}", Latitude, Longitude);
            // Clearing first keeps a single pin on the map.
            Pins.Clear();
            Pins.Add(new Pin { Label = "Shop Location", Position = position, IsDraggable = true });
            // Centres the map on the pin, showing 0.01 degrees of latitude and of longitude.
            Region = new MapSpan(position, 0.01, 0.01);
        }

        public async Task<BlobDataDto> UploadToBlob(MediaFile mediaFile)
        {
            // Returns null when a call is already running or the upload fails, so callers must
            // check the result.
            if (IsBusy)
                return null;
            IsBusy = true;
            try
            {
                return await identityService.UploadToBlob(mediaFile);
            }
            catch (Exception ex)
            {
                await DisplayError(ex);
            }
            finally
            {
                IsBusy = false;
            }
            // Reached only after a failure that has already been shown.
            return null;
        }

        public async Task RegisterShopKeeper()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                // The conversions run inside the try. A blank Aadhaar becomes null, but a
                // non-numeric Aadhaar, delivery time, pin code or account number throws
                // FormatException, and the user sees the apology with nothing sent. A delivery
                // time above 255 overflows the byte and fails the same way. DeliveryDistance is
                // parsed with invariant culture, so 2.5 reads the same under any phone language.
                var shopDetailsDto = new ShopDetailsDto()
                {
                    StoreName = StoreName,
                    StoreOwnerName = StoreOwnerName,
                    EmailId = EmailId,
                    MobileNumber = MobileNumber,
                    PanNumber = PanNumber,
                    AadhaarNumber = string.IsNullOrWhiteSpace(AadhaarNumber) ? (long?)null : Convert.ToInt64(AadhaarNumber),
                    StoreTimingsFrom = StoreTimingsFrom,
                    StoreTimingsTo = StoreTimingsTo,
                    DeliveryTime = Convert.ToByte(DeliveryTime),
                    DeliveryDistance = Convert.ToDouble(DeliveryDistance, CultureInfo.InvariantCulture),
                    StoreImageUrl = StoreImageUrl,
                    StoreImageBlobName = StoreImageBlobName,
                    MapLocation = MapLocation,
                    Address1 = Address1,
                    Address2 = Address2,
                    LandMark = LandMark,
                    Latitude = Latitude,
                    Longitude = Longitude,
                    City = City,
                    State = State,
                    PinCode = Convert.ToInt64(PinCode),
                    BankAccountNumber = Convert.ToInt64(BankAccountNumber),
                    BankAccountHolderName = BankAccountHolderName,
                    IfscCode = IfscCode,
                    GstRegistrationNumber = GstRegistrationNumber,
                    GstNumber = GstNumber,
                    GstFileUrl = GstFileUrl,
                    GstFileBlobName = GstFileBlobName
                };

                await identityService.RegisterShopKeeper(shopDetailsDto);

                await Application.Current.MainPage.DisplayAlert("Alert!", "Registered Successfully! Please login to continue.", "Ok");
                // Success replaces the whole navigation stack with the mobile number page, so the
                // user signs in afresh.
                Application.Current.MainPage = new NavigationPage(new EnterMobileNumberPage());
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
