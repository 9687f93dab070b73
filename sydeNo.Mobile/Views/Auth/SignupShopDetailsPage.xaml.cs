/*
 * Collects a shop's sign-up details, checks them and moves the user through the rest of the
 * sign-up pages. One SignUpViewModel is bound to the page and handed on to the address and bank
 * pages, so all of them share its values. The shop photo comes from the camera or the gallery into
 * the files collection. Its change handler shows a preview and turns on the upload button. After
 * an upload succeeds, the view model holds the image URL, and OnBtnClickedNext requires that URL
 * before it lets the user go on.
 */
using Plugin.Media;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Media.Abstractions;
using sydeNo.Mobile.ViewModels;
using sydeNo.Mobile.Views.Auth;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;
using sydeNo.Mobile.Shared;

namespace sydeNo.Mobile.Views.Auth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignupShopDetailsPage : ContentPage
    {
        /// <summary>
        /// These label texts are also the values that DisplayActionSheet returns, so
        /// SelectImageButtonClicked compares its result against these same constants.
        /// </summary>
        private const string TakePhoto = "Take Photo";
        private const string UploadFromGallery = "Upload From Gallery";

        private SignUpViewModel _signUpViewModel;

        /// <summary>
        /// Holds at most the latest picked photo, because both pickers clear it before adding.
        /// UploadButtonClicked reads only index 0.
        /// </summary>
        private ObservableCollection<MediaFile> files = new ObservableCollection<MediaFile>();

        public SignupShopDetailsPage()
        {
            InitializeComponent();

            // This view model instance is passed on to the address and bank pages, so anything
            // entered there ends up in the same object.
            BindingContext = _signUpViewModel = new SignUpViewModel();

            files.CollectionChanged += Files_CollectionChanged;

            // Stays disabled until Files_CollectionChanged sees a newly added photo.
            BtnUpload.IsEnabled = false;
        }
        /// <summary>
        /// Checks run in a fixed order: shop fields, then the uploaded image, then the address. The
        /// first failure shows an alert and stops without navigating.
        /// </summary>
        public async void OnBtnClickedNext(object sender, EventArgs e)
        {
            var regexItem = "^[0-9]+$";

            if (!string.IsNullOrWhiteSpace(_signUpViewModel.StoreName) && !string.IsNullOrWhiteSpace(_signUpViewModel.StoreOwnerName) && !string.IsNullOrWhiteSpace(_signUpViewModel.EmailId) && !string.IsNullOrWhiteSpace(_signUpViewModel.MobileNumber) && !string.IsNullOrWhiteSpace(_signUpViewModel.DeliveryTime) && !string.IsNullOrWhiteSpace(_signUpViewModel.DeliveryDistance))
            {
                if (!Regex.IsMatch(_signUpViewModel.MobileNumber, regexItem))
                {
                    await DisplayAlert("Alert!", "Please enter valid phone number", "Ok");
                    return;
                }
                else if (_signUpViewModel.MobileNumber.Length < 10)
                {
                    await DisplayAlert("Alert!", "Phone number should have 10 digits", "Ok");
                    return;
                }

                Regex validateEmailRegex = new Regex("^([a-zA-Z0-9_\\-\\.]+)@([a-zA-Z0-9_\\-\\.]+)\\.([a-zA-Z]{2,5})$");

                if (_signUpViewModel.EmailId.Length > 0 && !validateEmailRegex.IsMatch(_signUpViewModel.EmailId))
                {
                    await DisplayAlert("Alert!", "Please enter valid Email Id (e.g: sample@gmail.com) ", "Ok");
                    return;
                }

                // Aadhaar is optional, so it is checked against the digits-only pattern only when
                // the user has entered something.
                if (!string.IsNullOrWhiteSpace(_signUpViewModel.AadhaarNumber) && _signUpViewModel.AadhaarNumber.Length > 0 && !Regex.IsMatch(_signUpViewModel.AadhaarNumber, regexItem))
                {
                    await DisplayAlert("Alert!", "Invalid Aadhaar Number", "Ok");
                    return;
                }
            }
            else
            {
                await DisplayAlert("Alert!", "Please fill all mandatory (*) fields.", "Ok");
                return;
            }

            // This is set only when UploadButtonClicked succeeds, so picking a photo without
            // uploading it is not enough to continue.
            if (string.IsNullOrWhiteSpace(_signUpViewModel.StoreImageUrl))
            {
                await DisplayAlert("Alert!", "Please Upload Shop Image!", "Ok");
                return;
            }

            // The alert sends the user to the Address Page for these fields. That page is reached
            // through OnBtnClickLocateMe and gets this same view model.
            if (!string.IsNullOrWhiteSpace(_signUpViewModel.MapLocation) && !string.IsNullOrWhiteSpace(_signUpViewModel.Address1) && !string.IsNullOrWhiteSpace(_signUpViewModel.Address2) && !string.IsNullOrWhiteSpace(_signUpViewModel.City) && !string.IsNullOrWhiteSpace(_signUpViewModel.State) && !string.IsNullOrWhiteSpace(_signUpViewModel.PinCode))
            {
                if (!Regex.IsMatch(_signUpViewModel.PinCode, regexItem))
                {
                    await DisplayAlert("Alert!", " Your pin code is not valid ", "Ok");
                    return;
                }

                // The shared view model goes forward so the bank page can build on the data
                // collected so far.
                await Navigation.PushAsync(new SignupShopBankDetailsPage(_signUpViewModel));
            }
            else
            {
                await DisplayAlert("Alert!", "Please fill all Mandatory Fields (*) in Address Page", "Ok");
            }

        }

        public async void OnBtnClickLocateMe(object sender, EventArgs e)
        {
            try
            {
                // The status is checked first; a request is made only when permission is missing,
                // and the status is then replaced with the result of that request.
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);
                if (status != PermissionStatus.Granted)
                {
                    if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Location))
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Location Permission", "The app needs your Location Permission to show nearby stores.", "OK");
                    }

                    var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Location });
                    status = results[Permission.Location];
                }
                // The address page opens only once location is granted. Any other known status is
                // handed to RuntimePermissions.CheckPermissions, and Unknown does nothing.
                if (status == PermissionStatus.Granted)
                {
                    await Navigation.PushAsync(new SignupShopAddressDetailsPage(_signUpViewModel));
                    return;

                }
                else if (status != PermissionStatus.Unknown)
                {
                    await RuntimePermissions.CheckPermissions(Permission.Location);
                }
            }
            catch (Exception)
            {
                // Any exception from the permission calls or the navigation ends up in this
                // generic alert.
                await DisplayAlert("Alert!", "Sorry. We're experiencing some difficulties. Please try again later. 😊", "Ok");
            }
        }

        private async void SelectImageButtonClicked(object sender, EventArgs e)
        {
            // Pressing Cancel returns the cancel text, which matches neither option, so nothing
            // else happens.
            var action = await DisplayActionSheet("Action Required!", "Cancel", null, TakePhoto, UploadFromGallery);

            if (action == TakePhoto)
            {
                // This is an async void call and is not awaited, so this handler returns before
                // the photo is taken.
                TakePhotoFromMobile();
            }
            if (action == UploadFromGallery)
            {
                PickPhotoFromGallery();
            }
        }
        private async void TakePhotoFromMobile()
        {
            // Clear raises a Reset change with no new items, and the handler ignores it because
            // the collection is now empty.
            files.Clear();
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await DisplayAlert("No Camera", ":( No camera avaialble.", "OK");
                return;
            }

            // A small photo is saved to the device album and can be cropped before it is returned.
            var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                PhotoSize = PhotoSize.Small,
                Directory = "TalraTec",
                Name = "ShopImage.jpg",
                SaveToAlbum = true,
                AllowCropping = true,

            });

            // A null result (for example, when the user cancels) leaves the collection empty, so
            // no preview appears.
            if (file == null)
            {
                return;
            }
            else
            {
                files.Add(file);
            }

            
        }

        private async void PickPhotoFromGallery()
        {
            files.Clear();
            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await DisplayAlert("Photos Not Supported", ":( Permission not granted to photos.", "OK");
                return;
            }
            var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
            {
                PhotoSize = PhotoSize.Small
            });


            if (file == null)
            {
                return;
            }
            else
            {
                files.Add(file);
            }

            
        }

        /// <summary>
        /// The upload button stays enabled after a failed upload (null result), so the user can try
        /// again.
        /// </summary>
        private async void UploadButtonClicked(object sender, EventArgs e)
        {
            if (files.Count == 0 || files[0] == null)
            {
                return;
            }

            var blobDataDto = await _signUpViewModel.UploadToBlob(files[0]);

            if (blobDataDto != null)
            {
                _signUpViewModel.StoreImageUrl = blobDataDto.BlobUrl;
                _signUpViewModel.StoreImageBlobName = blobDataDto.BlobName;
                await DisplayAlert("Alert!", "Shop Image Uploaded Successfully!", "Ok");
                // Disabled after a successful upload so the same photo is not sent twice; picking
                // a new photo turns it back on.
                BtnUpload.IsEnabled = false;
            }
        }

        private void Files_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // This check comes first because a Reset from Clear has a null NewItems, and reading
            // NewItems.Count on it would throw.
            if (files.Count == 0)
            {
                return;
            }
            if(e.NewItems.Count == 0)
            {
                return;
            }

            BtnUpload.IsEnabled = true;
            var file = (MediaFile)e.NewItems[0];
            // FromStream receives the GetStream delegate, so the image control opens the photo
            // stream when it loads the preview.
            ShopImage.Source = ImageSource.FromStream(file.GetStream);
        }
    }
}
