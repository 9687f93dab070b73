/*
 * Lets a shop signup user attach a GST document photo, by camera or gallery, then upload it and
 * submit registration through the shared SignUpViewModel. A button opens an action sheet. The
 * chosen path clears the file list, gets one photo, adds it, and calls UploadGSTFile.
 * UploadGSTFile sends that first file to UploadToBlob and stores the returned URL and blob name on
 * the view model. Submit calls RegisterShopKeeper on that same view model, and Previous pops this
 * page off the navigation stack.
 */
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using sydeNo.Mobile.ViewModels;


namespace sydeNo.Mobile.Views.Auth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignupShopGstDetailsPage : ContentPage
    {

        private const string TakePhoto = "Take Photo";
        private const string UploadFromGallery = "Upload From Gallery";
        /// <summary>
        /// This view model is also the binding context, and upload results are written onto it for
        /// the later RegisterShopKeeper call.
        /// </summary>
        private SignUpViewModel _signUpViewModel;

        /// <summary>
        /// Holds at most one photo, because each pick path clears it before adding, so files[0] in
        /// UploadGSTFile is always the latest choice.
        /// </summary>
        private ObservableCollection<MediaFile> files;

        public SignupShopGstDetailsPage(SignUpViewModel signUpViewModel)
        {
            files = new ObservableCollection<MediaFile>();
            InitializeComponent();
            this.BindingContext = _signUpViewModel = signUpViewModel;
        }

        public async void OnBtnClickPrevious(object sender, EventArgs e)
        {
            await this.Navigation.PopAsync();
        }

        public async void OnBtnClickSubmit(object sender, EventArgs e)
        {

            await _signUpViewModel.RegisterShopKeeper();
        }

        private async void SelectImageButtonClicked(object sender, EventArgs e)
        {
            // Choosing Cancel, or any other result, matches neither constant below, so nothing
            // happens.
            string action = await this.DisplayActionSheet("Action Required!",
                "Cancel", null, TakePhoto, UploadFromGallery);
            if (action == TakePhoto)
            {
                this.TakePhotoFromMobile();
            }


            if (action == UploadFromGallery)
            {
                this.PickPhotoFromGallery();
            }
        }

        private async void TakePhotoFromMobile()
        {
            // The list is cleared before the capability check, so a missing camera or a cancelled
            // capture leaves it empty.
            files.Clear();
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await DisplayAlert("No Camera", ":( No camera avaialble.", "OK");
                return;
            }

            // SaveToAlbum keeps a copy in the device album, and AllowCropping lets the user crop
            // the photo before it is returned.
            var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                PhotoSize = PhotoSize.Medium,
                Directory = "KM Away",
                Name = "GSTFile.jpg",
                SaveToAlbum = true,
                AllowCropping = true
            });

            // A null file, as when the camera is closed without a photo, ends the flow without
            // uploading.
            if (file == null)
                return;

            files.Add(file);

            this.UploadGSTFile();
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
                PhotoSize = PhotoSize.Medium
            });


            if (file == null)
                return;

            files.Add(file);
            this.UploadGSTFile();

        }

        private async void UploadGSTFile()
        {
            if (files[0] == null)
                return;
            // Only a non-null response updates the view model. Otherwise the earlier URL and blob
            // name stay and no message is shown.
            var response = await _signUpViewModel.UploadToBlob(files[0]);
            if (response != null)
            {
                _signUpViewModel.GstFileUrl = response.BlobUrl;
                _signUpViewModel.GstFileBlobName = response.BlobName;
                await DisplayAlert("Alert!", "GST File Uploaded Successfully!", "Ok");
            }
        }



    }
}
