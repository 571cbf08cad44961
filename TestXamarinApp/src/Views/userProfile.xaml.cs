/*
 * Shows a staff member's profile page, with a radar chart of their previous evaluation scores and
 * a list of evaluation parameters. The constructor hides the chart section, starts loading the
 * chart without waiting for it, and then sets a StaffProfileViewModel as the binding context. The
 * chart load gets the locally stored employees from a dependency service and finds the one whose
 * code matches. It then fetches that employee's scores through a REST client and shows the chart
 * only when three key scores are positive. Picking a parameter row opens that skill's evaluation
 * questions.
 */
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Linq;
using TestXamarinApp.Model;
using TestXamarinApp.Services;
using TestXamarinApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Geolocator;
using System.Threading.Tasks;
using Microcharts;
using SkiaSharp;
using Rg.Plugins.Popup.Extensions;
using Newtonsoft.Json;

namespace TestXamarinApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class userProfile : ContentPage
    {
        private Users user = null;
        private int staffId;
        /// <summary>
        /// Holds the employee code passed to the constructor; GetChartsData matches stored
        /// employees against it.
        /// </summary>
        private string staffCode;

        public userProfile(string employeeCode, long scheduleid)
        {
            InitializeComponent();
            // Must be assigned before GetDataOnLoad runs, since the chart load reads it to find
            // the employee.
            staffCode = employeeCode;
            // The chart section stays hidden until GetChartsData confirms there are usable scores.
            stk_prevEvaluation.IsVisible = false;
            stk_imageOptions.BackgroundColor = Color.FromRgba(0, 0, 0, 0.8);
            // Not awaited, so the constructor returns and the binding context is set before the
            // chart data arrives.
            GetDataOnLoad();
            BindingContext = new StaffProfileViewModel(staffCode, scheduleid);
            stk_indicator.BackgroundColor = Color.FromRgba(0.4, 0.4, 0.4, 0.9);
        }
        /// <summary>
        /// Async void wrapper that lets the constructor start the asynchronous chart load.
        /// </summary>
        private async void GetDataOnLoad()
        {
            await GetChartsData();
        }

        private async Task GetChartsData()
        {
            var entries = new List<Microcharts.Entry>();
            Plugin.RestClient.RestClient<EmployeeChartModel> apiService = new Plugin.RestClient.RestClient<EmployeeChartModel>();
            var employees = await DependencyService.Get<iMyInterface>().employeeRepository().Get();

            // With no stored employees, the method ends and the chart section stays hidden.
            if (employees.Count > 0)
            {
                // Takes the first employee whose code exactly equals staffCode; if none matches,
                // nothing changes.
                var staff = employees.FirstOrDefault(x => x.EmployeeCode == staffCode);
                if (staff != null)
                {
                    EmployeeChartModel employeeData = await apiService.GetEmployeeGreetings(staff.EmployeeCode);
                    if (employeeData != null)
                    {
                        // Only Demo, Closing and Consultation are checked, so zero Greeting,
                        // ObjectHandling or TestDrive scores are still plotted. For example,
                        // Demo=3, Closing=0, Consultation=5 hides the section.
                        if (employeeData.Demo > 0 && employeeData.Closing > 0 && employeeData.Consultation > 0)
                        {
                            stk_prevEvaluation.IsVisible = true;
                            // All six entries use one colour; the order they are added sets the
                            // order of the radar's axes.
                            entries.Add(new Microcharts.Entry(employeeData.Closing)
                            {
                                Color = SKColor.Parse("#152A93"),
                                Label = "Closing",
                                ValueLabel = employeeData.Closing.ToString()
                            });

                            entries.Add(new Microcharts.Entry(employeeData.Consultation)
                            {
                                Color = SKColor.Parse("#152A93"),
                                Label = "Consultation",
                                ValueLabel = employeeData.Consultation.ToString()
                            });

                            entries.Add(new Microcharts.Entry(employeeData.Demo)
                            {
                                Color = SKColor.Parse("#152A93"),
                                Label = "Demo",
                                ValueLabel = employeeData.Demo.ToString()
                            });

                            entries.Add(new Microcharts.Entry(employeeData.Greeting)
                            {
                                Color = SKColor.Parse("#152A93"),
                                Label = "Greeting",
                                ValueLabel = employeeData.Greeting.ToString()
                            });

                            entries.Add(new Microcharts.Entry(employeeData.ObjectHandling)
                            {
                                Color = SKColor.Parse("#152A93"),
                                Label = "Objection Handling",
                                ValueLabel = employeeData.ObjectHandling.ToString()
                            });

                            entries.Add(new Microcharts.Entry(employeeData.TestDrive)
                            {
                                Color = SKColor.Parse("#152A93"),
                                Label = "Test Drive",
                                ValueLabel = employeeData.TestDrive.ToString()
                            });

                            // Each load replaces the whole chart rather than adding to an existing
                            // one.
                            chrt_prevEvaluation.Chart = new RadarChart
                            {
                                Entries = entries,
                                LabelTextSize = 25
                            };
                        }
                        else
                        {
                            stk_prevEvaluation.IsVisible = false;
                        }

                    }
                }
            }
        }

        private void lst_evalParameters_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection at the end raises this event again with a null item, which
            // returns here.
            if (e.SelectedItem == null)
            {
                return;
            }
            var item = e.SelectedItem as SkillMatrics;
            // A new NavigationService is created for each selection.
            NavigationService nav = new NavigationService();
            nav.NavigateToEvaluationQuestions(item);
            ((ListView)sender).SelectedItem = null;
        }
    }
}
