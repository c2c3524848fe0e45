// Stand-in for Xam.Plugin.Media: CrossMedia.Current, the device's gallery and camera; the host names the picture each hands back.
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static MediaImplementation Current { get; } = new MediaImplementation();
    }

    public class MediaImplementation : IMedia
    {
        // The file the next pick or capture hands back; null means the user cancels.
        public string NextPhotoPath { get; set; }

        public bool IsCameraAvailable => true;
        public bool IsPickPhotoSupported => true;
        public bool IsTakePhotoSupported => true;

        public Task<bool> Initialize() => Task.FromResult(true);

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null) => Task.FromResult(Next());

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Task.FromResult(Next());

        MediaFile Next()
        {
            var path = NextPhotoPath;
            NextPhotoPath = null;
            return path == null ? null : new MediaFile(path);
        }
    }
}
