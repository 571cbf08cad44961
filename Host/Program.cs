using System;
using DeviceStandIn;
using SqlLiteApp.Standard;
using TestXamarinApp;
using Xamarin.Forms;

namespace Host
{
    // What the phone project does: start the device, register the store, hand the app to the device.
    public static class Program
    {
        public static void Main()
        {
            var device = new ConsoleDevice(Console.Out);
            Start(device);
            device.Run(Console.In);
        }

        public static void Start(ConsoleDevice device)
        {
            DependencyService.RegisterSingleton<iMyInterface>(new MyInterfaceImplementation());
            device.Start(() => new App());
        }
    }
}
