// Stand-in for the Android head's start-up (MainActivity: Forms.Init and the DependencyService
// registrations), without a device.
using Elnevik.Tools;
using SelriVex.Tools;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    public static class HostServices
    {
        /// <summary>
        /// Sets up Forms and the device services, with dataFolder as the app's base folder.
        /// </summary>
        public static void Init(string dataFolder)
        {
            Directory.CreateDirectory(dataFolder);
            Device.PlatformServices = new PlatformServices();
            Device.Info = new HostDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
            DependencyService.RegisterSingleton<Elnevik.IBaseUrl>(new BaseUrl(Path.GetFullPath(dataFolder)));
            DependencyService.RegisterSingleton<IGeoCoder>(new GeoCoder());
            DependencyService.RegisterSingleton<IDeviceHelper>(new DeviceHelper());
            DependencyService.RegisterSingleton<ILocationService>(new LocationService());
            DependencyService.RegisterSingleton<IQrScanningService>(new QrScanningService());
            DependencyService.RegisterSingleton<IEmailMessage>(new EmailMessage());
        }
    }
}
