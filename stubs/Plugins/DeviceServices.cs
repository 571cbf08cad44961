// Stands in for Xam.Plugin.Connectivity, Geolocator, Media and Share and Plugin.FirebasePushNotification: state the device sets, output the device shows.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;
using Plugin.Media.Abstractions;

namespace Plugin
{
    public static class DeviceOutput
    {
        public static TextWriter Output { get; set; } = Console.Out;
    }
}

namespace Plugin.Connectivity
{
    public class CrossConnectivity
    {
        public static CrossConnectivity Current { get; } = new CrossConnectivity();

        /// <summary>
        /// Settable by the device's commands; the plugin's IsConnected only reports the network.
        /// </summary>
        public bool IsConnected { get; set; } = true;
    }
}

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}

namespace Plugin.Geolocator
{
    public class CrossGeolocator
    {
        public static CrossGeolocator Current { get; } = new CrossGeolocator();

        public Position Position { get; set; }

        public double DesiredAccuracy { get; set; }

        public bool IsGeolocationAvailable => true;

        public bool IsGeolocationEnabled => Position != null;

        /// <summary>
        /// Returns the set position, or null, at once; the timeout and token are ignored and no
        /// location is read.
        /// </summary>
        public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false) =>
            Task.FromResult(Position);
    }
}

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize { Small, Medium, Large, Full }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }
        public int CompressionQuality { get; set; } = 100;
    }

    public class StoreCameraMediaOptions : PickMediaOptions
    {
        public string Directory { get; set; }
        public string Name { get; set; }
        public bool SaveToAlbum { get; set; }
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path) => Path = path;

        public string Path { get; }

        public Stream GetStream() => File.OpenRead(Path);

        public void Dispose()
        {
        }
    }
}

namespace Plugin.Media
{
    public class CrossMedia
    {
        public static CrossMedia Current { get; } = new CrossMedia();

        public string PhotoPath { get; set; }

        public bool IsCameraAvailable => true;
        public bool IsTakePhotoSupported => true;
        public bool IsPickPhotoSupported => true;

        public Task<bool> Initialize() => Task.FromResult(true);

        /// <summary>
        /// Takes no photo: returns the set path, or null as when the user cancels, and ignores the
        /// options.
        /// </summary>
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => PickPhotoAsync(options);

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null) =>
            Task.FromResult(PhotoPath == null ? null : new MediaFile(PhotoPath));
    }
}

namespace Plugin.Share.Abstractions
{
    public class BrowserOptions
    {
        public bool UseSafariWebViewController { get; set; }
    }
}

namespace Plugin.Share
{
    public class CrossShare
    {
        public static CrossShare Current { get; } = new CrossShare();

        /// <summary>
        /// Prints the address instead of opening a browser.
        /// </summary>
        public Task<bool> OpenBrowser(string url, Plugin.Share.Abstractions.BrowserOptions options = null)
        {
            DeviceOutput.Output.WriteLine("BROWSER: " + url);
            return Task.FromResult(true);
        }
    }
}

namespace Plugin.FirebasePushNotification
{
    public class CrossFirebasePushNotification
    {
        public static CrossFirebasePushNotification Current { get; } = new CrossFirebasePushNotification();

        /// <summary>
        /// Prints the topic instead of subscribing to it.
        /// </summary>
        public void Subscribe(string topic) => DeviceOutput.Output.WriteLine("PUSH: " + topic);
    }
}
