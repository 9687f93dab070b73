// Stand-in for the Xam.Plugin.Media package (not served here): only the members the app calls.
// The phone's pictures folder (environment variable PHONE_PICTURES) serves as gallery and camera:
// both take its newest picture; the camera saves its copy under the options' Directory/Name.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize { Small, Medium, Large, Full }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }
    }

    public class StoreCameraMediaOptions : PickMediaOptions
    {
        public string Directory { get; set; }
        public string Name { get; set; }
        public bool SaveToAlbum { get; set; }
        public bool AllowCropping { get; set; }
    }

    public class MediaFile
    {
        public MediaFile(string path) { Path = path; }
        public string Path { get; }
        public Stream GetStream() => File.OpenRead(Path);
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static MediaImplementation Current { get; } = new MediaImplementation();
    }

    public class MediaImplementation
    {
        static string Folder => Environment.GetEnvironmentVariable("PHONE_PICTURES");

        public bool IsCameraAvailable => Directory.Exists(Folder);
        public bool IsTakePhotoSupported => true;
        public bool IsPickPhotoSupported => true;

        static string Newest() => Directory.Exists(Folder)
            ? new DirectoryInfo(Folder).GetFiles().OrderByDescending(f => f.LastWriteTimeUtc).Select(f => f.FullName).FirstOrDefault()
            : null;

        /// <summary>
        /// Unlike the plugin, this opens no picker and ignores the options. It gives the newest
        /// file, or null when the folder is missing or empty.
        /// </summary>
        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            var path = Newest();
            return Task.FromResult(path == null ? null : new MediaFile(path));
        }

        /// <summary>
        /// The plugin opens the camera app and honours PhotoSize, SaveToAlbum and AllowCropping.
        /// This ignores those and copies the newest file.
        /// </summary>
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            var path = Newest();
            if (path == null)
                return Task.FromResult<MediaFile>(null);
            var dir = Path.Combine(Folder, options.Directory ?? "");
            Directory.CreateDirectory(dir);
            var copy = Path.Combine(dir, options.Name ?? Path.GetFileName(path));
            File.Copy(path, copy, true);
            return Task.FromResult(new MediaFile(copy));
        }
    }
}
