/*
 * Fetches six series of monthly averages through a REST client and draws each one as a bar chart
 * on this page, one chart per stage. The constructor starts all six loaders without awaiting them,
 * so each chart is filled whenever its own reply arrives, in no fixed order. The loaders share no
 * state: each builds its own client and entry list and writes only to its own BarChart view. Entry
 * is aliased to Microcharts.Entry because Xamarin.Forms also defines an Entry type and both
 * namespaces are imported. The tap handlers all open the same second page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microcharts;
using Microcharts.Forms;
using SkiaSharp;
using System.Net.Http;
using Newtonsoft.Json;
using Xamarin.Forms.Internals;
using Plugin.RestClient;
using TestXamarinApp.Model;
using TestXamarinApp.Services;
using TestXamarinApp.Views;
using static TestXamarinApp.Model.EmployeeDetailsModel;
using Entry = Microcharts.Entry;

namespace TestXamarinApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Chart : ContentPage
    {
        /// <summary>
        /// The six loaders match the six grid rows in the XAML, where each BarChart view sits under
        /// its stage title.
        /// </summary>
        public Chart()
        {
            // InitializeComponent has to run first, because it assigns the BarChart1 to BarChart6
            // fields from the XAML; a loader reaching its chart before that would find the field
            // null.
            InitializeComponent();
            // Each call returns at its first await, so the constructor finishes before any data
            // has arrived. These async void methods cannot be awaited, and the charts stay as the
            // XAML left them until their replies come in.
            GetChartsData();
            GetChartConsultation();
            GetChartDemo();
            GetChartTestDrive();
            GetChartObjectionHandling();
            GetChartClosing();

        }
        /// <summary>
        /// Loads the greeting averages into BarChart1, with one bar per returned item and the month
        /// as its label.
        /// </summary>
        private async void GetChartsData()
        {
            // The chart's Entries property takes this list, and every chart object built in the
            // loop below shares it.
            List<Entry> entries = new List<Entry>();
            RestClient<BarChartModel> restClient = new RestClient<BarChartModel>();
            // Each loader makes its own client and request, and nothing is cached, so every
            // construction of this page issues six new requests.
            var Result = await restClient.GetGreetings();
            
            // A null result leaves BarChart1 untouched. An empty result does too, since the chart
            // is only assigned inside the loop.
            if (Result != null)
            {
                foreach (var item in Result)
                {
                    // The bar height takes Average cast to float, while ValueLabel shows Average's
                    // own ToString, which follows the current culture. For an Average of 4.5 the
                    // bar is 4.5 high and the label reads "4.5", or "4,5" under a culture that
                    // uses a decimal comma.
                    entries.Add(new Entry((float)item.Average)
                    {
                        Color = SKColor.Parse("#152A93"),
                        Label = item.Month.ToString(),
                        ValueLabel = item.Average.ToString()
                    });
                    // A new BarChart is assigned on each pass over the same list. With three
                    // items, three charts are built, holding one, two and then three bars, and
                    // only the last one stays on screen, showing every entry.
                    BarChart1.Chart = new BarChart { Entries = entries, LabelTextSize=25, LabelOrientation=Orientation.Horizontal, ValueLabelOrientation=Orientation.Horizontal};
                }
            }
        }
        /// <summary>
        /// Loads the consultation averages into BarChart2.
        /// </summary>
        private async void GetChartConsultation()
        {
            List<Entry> entries = new List<Entry>();
            RestClient<BarChartModel> restClient = new RestClient<BarChartModel>();
            var Result = await restClient.GetConsultation();

            if (Result != null)
            {
                foreach (var item in Result)
                {
                    entries.Add(new Entry((float)item.Average)
                    {
                        Color = SKColor.Parse("#152A93"),
                        Label = item.Month.ToString(),
                        ValueLabel = item.Average.ToString()
                    });
                    // This follows the same pattern as BarChart1, and the view ends with one bar
                    // per returned item. All six charts share the same color, text size and
                    // horizontal label and value orientation.
                    BarChart2.Chart = new BarChart { Entries = entries,LabelTextSize = 25, LabelOrientation = Orientation.Horizontal, ValueLabelOrientation = Orientation.Horizontal };
                }
            }
        }
        /// <summary>
        /// Loads the demo averages into BarChart3.
        /// </summary>
        private async void GetChartDemo()
        {
            List<Entry> entries = new List<Entry>();
            RestClient<BarChartModel> restClient = new RestClient<BarChartModel>();
            var Result = await restClient.GetDemo();

            if (Result != null)
            {
                foreach (var item in Result)
                {
                    entries.Add(new Entry((float)item.Average)
                    {
                        Color = SKColor.Parse("#152A93"),
                        Label = item.Month.ToString(),
                        ValueLabel = item.Average.ToString()
                    });
                    BarChart3.Chart = new BarChart { Entries = entries, LabelTextSize = 25, LabelOrientation = Orientation.Horizontal, ValueLabelOrientation = Orientation.Horizontal };
                }
            }
        }
        /// <summary>
        /// Loads the test drive averages into BarChart4.
        /// </summary>
        private async void GetChartTestDrive()
        {
            List<Entry> entries = new List<Entry>();
            RestClient<BarChartModel> restClient = new RestClient<BarChartModel>();
            var Result = await restClient.GetTestDrive();

            if (Result != null)
            {
                foreach (var item in Result)
                {
                    entries.Add(new Entry((float)item.Average)
                    {
                        Color = SKColor.Parse("#152A93"),
                        Label = item.Month.ToString(),
                        ValueLabel = item.Average.ToString()
                    });
                    BarChart4.Chart = new BarChart { Entries = entries, LabelTextSize = 25, LabelOrientation = Orientation.Horizontal, ValueLabelOrientation = Orientation.Horizontal };
                }
            }
        }
        /// <summary>
        /// Loads the objection handling averages into BarChart5.
        /// </summary>
        private async void GetChartObjectionHandling()
        {
            List<Entry> entries = new List<Entry>();
            RestClient<BarChartModel> restClient = new RestClient<BarChartModel>();
            var Result = await restClient.GetObjectionHandling();

            if (Result != null)
            {
                foreach (var item in Result)
                {
                    entries.Add(new Entry((float)item.Average)
                    {
                        Color = SKColor.Parse("#152A93"),
                        Label = item.Month.ToString(),
                        ValueLabel = item.Average.ToString()
                    });
                    BarChart5.Chart = new BarChart { Entries = entries, LabelTextSize = 25, LabelOrientation = Orientation.Horizontal, ValueLabelOrientation = Orientation.Horizontal };
                }
            }
        }
        private async void GetChartClosing()
        {
            List<Entry> entries = new List<Entry>();
            RestClient<BarChartModel> restClient = new RestClient<BarChartModel>();
            // This fills BarChart6, the view under the "Closing" title, with the closing averages.
            var Result = await restClient.GetClosing();

            // As in the other loaders, a null or empty reply leaves BarChart6 as it was.
            if (Result != null)
            {
                foreach (var item in Result)
                {
                    entries.Add(new Entry((float)item.Average)
                    {
                        Color = SKColor.Parse("#152A93"),
                        Label = item.Month.ToString(),
                        ValueLabel = item.Average.ToString()
                    });
                    BarChart6.Chart = new BarChart { Entries = entries, LabelTextSize = 25, LabelOrientation = Orientation.Horizontal, ValueLabelOrientation = Orientation.Horizontal };
                }
            }
        }

        /// <summary>
        /// Every tap handler ignores its sender and event args and opens the same second page
        /// through a fresh NavigationService, so the destination does not depend on which stage was
        /// tapped.
        /// </summary>
        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var Navigation = new NavigationService();
            Navigation.NavigateToSecondPage();
        }

        /// <summary>
        /// This handler's body is identical to the one above, so changing where one tap leads means
        /// editing only that handler.
        /// </summary>
        void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            var Navigation = new NavigationService();
            Navigation.NavigateToSecondPage();
        }

        void TapGestureRecognizer_Tapped_2(object sender, EventArgs e)
        {
            var Navigation = new NavigationService();
            Navigation.NavigateToSecondPage();
        }

        void TapGestureRecognizer_Tapped_3(object sender, EventArgs e)
        {
            var Navigation = new NavigationService();
            Navigation.NavigateToSecondPage();
        }

        void TapGestureRecognizer_Tapped_4(object sender, EventArgs e)
        {
            var Navigation = new NavigationService();
            Navigation.NavigateToSecondPage();
        }

        void TapGestureRecognizer_Tapped_5(object sender, EventArgs e)
        {
            var Navigation = new NavigationService();
            Navigation.NavigateToSecondPage();
        }
    }
}
