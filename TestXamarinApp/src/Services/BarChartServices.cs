/*
 * Declares a class whose only member is an empty parameterless constructor.
 */
using Microcharts;
using SkiaSharp;

namespace TestXamarinApp.Services
{
    public class BarChartServices
    {
        public BarChartServices()
        {
        }
    }
}
