// Stand-in for Plugin.Media (+Abstractions), the camera and photo gallery, which no registry here
// serves. Taking or picking a photo writes a blank 1x1 PNG to a temporary file and returns it.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize { Small, Medium, Full }

    public class StoreCameraMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }
        public string Directory { get; set; }
        public string Name { get; set; }
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }
        public bool SaveMetaData { get; set; }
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
        static readonly byte[] blankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGP4DwABAQEAsTj2FAAAAABJRU5ErkJggg==");

        /// <summary>
        /// Always true here, while the plugin reports whether the device has a camera and can take
        /// or pick photos.
        /// </summary>
        public bool IsCameraAvailable => true;
        public bool IsTakePhotoSupported => true;
        public bool IsPickPhotoSupported => true;

        public Task<bool> Initialize() => Task.FromResult(true);

        // The photo is stored under Directory with Name, numbered when that name is taken.
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            var directory = Path.Combine(Path.GetTempPath(), options.Directory ?? "");
            var name = options.Name ?? "IMG.jpg";
            var path = Path.Combine(directory, name);
            for (int i = 1; File.Exists(path); i++)
                path = Path.Combine(directory, Path.GetFileNameWithoutExtension(name) + "_" + i + Path.GetExtension(name));
            Console.WriteLine($"[camera] photo saved to {path}");
            return Task.FromResult(Write(path));
        }

        /// <summary>
        /// Always returns a photo, whatever PhotoSize and SaveMetaData say, while the plugin
        /// resizes to PhotoSize and gives null when the user backs out of the gallery.
        /// </summary>
        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options)
        {
            var path = Path.Combine(Path.GetTempPath(), "IMG_" + Guid.NewGuid().ToString("N") + ".png");
            Console.WriteLine($"[gallery] photo picked: {path}");
            return Task.FromResult(Write(path));
        }

        static MediaFile Write(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, blankPng);
            return new MediaFile(path);
        }
    }
}
