/*
 * Shows a dealer's staff list, using a StaffViewModel built from the dealer id, and handles row
 * selection, adding staff and removing staff. Selecting a row reloads schedule records through a
 * repository from DependencyService. It then opens the employee's profile only if an active
 * schedule is found and the evaluation is not marked done. Removing a row looks the employee up by
 * code and opens a last-date popup only when no evaluation is done and the device is online.
 * DealerId and DealerName from the constructor are reused for navigation and the popup.
 */
using System;
using System.Threading.Tasks;
using TestXamarinApp.Interfaces;
using TestXamarinApp.Model;
using TestXamarinApp.Services;
using TestXamarinApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;
using Rg.Plugins.Popup.Extensions;
using Plugin.Connectivity;

namespace TestXamarinApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class scheduleDetails : ContentPage
    {
        int DealerId;
        string DealerName;
        public IScheduleSupportModelRepository _scheduleSupportModelRepository;
        /// <summary>
        /// Holds the schedule chosen by getDependency; it starts as an empty instance and becomes
        /// null when records exist but none has currentSchedule "Active".
        /// </summary>
        ScheduleSupportModel ScheduleSupportModel = new ScheduleSupportModel();
      

        public scheduleDetails(int dealerId, string dealerName)
        {
            InitializeComponent();
            DealerId = dealerId;
            DealerName = dealerName;
            BindingContext = new StaffViewModel(DealerId);

        }

     

        async Task Initialize()
        {
            await getDependency();
        }

        async Task getDependency()
        {

            var myInterface = DependencyService.Get<iMyInterface>();
            _scheduleSupportModelRepository = myInterface.scheduleSupportModelRepository();
            var result = await _scheduleSupportModelRepository.Get();


            // With zero records the field keeps its previous value, so the initial empty model
            // still passes the null check in employeeList_ItemSelected.
            if (result.Count > 0)
            {
                ScheduleSupportModel = result.FirstOrDefault(x => x.currentSchedule == "Active");
            }



        }

        async void employeeList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var selectedEmployee = (Users)e.SelectedItem;
            if (e.SelectedItem == null)
            {
                return; //ItemSelected event is raised on Deselection which results SelectedItem to become null. 
            }
            // The schedule is reloaded on every selection, so the check follows the repository's
            // current contents rather than a value cached when the page opened.
            await Initialize();
            if (ScheduleSupportModel != null)
            {
                // Either flag blocks navigation: "Y" in evaluationDone or "D" in evaluationIndic.
                if(selectedEmployee.evaluationDone == "Y" || selectedEmployee.evaluationIndic== "D" )
                {
                   

                   
                        // This alert is not awaited, so the row is deselected while it is still on
                        // screen.
                        DisplayAlert("Alert", "Evaluation Already Done.", "OK");
                   
                }
                else
                {
                   
                    var _navigation = new NavigationService();
                    _navigation.NavigateToUserProfileWithBack(selectedEmployee.EmployeeCode, selectedEmployee.Name, selectedEmployee.ScheduleId);
                }


            }


            ((ListView)sender).SelectedItem = null; //De-select the row. 
        }

        private void addUser_Clicked(object sender, EventArgs e)
        {
            var _navigation = new NavigationService();
            _navigation.NavigateToAddNewStaff(DealerId);

        }
        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Image image = (sender as Image);
            var row = image.BindingContext;
        }

        async void btn_remove_Clicked(object sender, EventArgs e)
        {
            var button = (Button)sender;
            // The button's CommandParameter carries the employee code, which is matched against
            // EmployeeCode of each stored employee.
            var employeeCode = button.CommandParameter.ToString();


            var myInterface = DependencyService.Get<iMyInterface>();
            IEmployeeRepository _employeeRepository = myInterface.employeeRepository();

            var result = await _employeeRepository.Get();
            var staffdetails = new EmployeeModel();
            if (result.Count > 0)
            {
                staffdetails = result.FirstOrDefault(x => x.EmployeeCode == employeeCode);
                // If the repository is empty or no employee has this code, the handler ends
                // silently.
                if(staffdetails != null)
                {

                    // Uses the same two flags as selection, read here from EmployeeModel's
                    // EvalutionIndic.
                    if (staffdetails.evaluationDone == "Y" || staffdetails.EvalutionIndic == "D")
                    {
                        await DisplayAlert("Alert", "Staff evaluation done. You can't remove the staff.", "OK");
                        return;
                    }
                    else
                    {
                        // The popup is offered only when connected; offline, the user only gets an
                        // alert.
                        if (CrossConnectivity.Current.IsConnected)
                        {
                            await Navigation.PushPopupAsync(new popupLastDate(employeeCode, DealerId, DealerName));
                        }
                        else
                        {
                            await DisplayAlert("Alert", "Please Connect to the Internet", "OK");
                        }
                    }
                }
            }
           
            
        }

       
    }


}
