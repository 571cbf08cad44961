/*
 * Lists a dealer's staff under the active schedule and backs the add-staff form, staff removal and
 * the choice of schedule. The parameterless constructor only resolves the employee and schedule
 * stores. The dealer constructor also gives the form a new code and four designations, then starts
 * loading. getData finds the schedule row marked "Active", which AddCurrentSchedule sets, and
 * lists this dealer's staff under it. Form values such as EmployeeCode and Photo are declared in
 * the base class and filled here. The photo commands hide the grid behind a spinner until
 * setPicture restores it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.RestClient;
using TestXamarinApp.Interfaces;
using TestXamarinApp.Model;
using TestXamarinApp.Services;
using Xamarin.Forms;

namespace TestXamarinApp.ViewModels
{
    /// <summary>
    /// Staff list of a dealer under the active schedule, and the add-staff form; the form's plain
    /// fields and save come from AddStaffViewModel.
    /// </summary>
    public class StaffViewModel : AddStaffViewModel
    {
        private IEmployeeRepository _employeeRepository;
        private IScheduleSupportModelRepository _scheduleSupportModelRepository;
        /// <summary>
        /// This is the dealer whose staff getData lists; only the dealer constructor sets it.
        /// </summary>
        private int dealerId;
        private List<Users> _userList;
        private bool isRefreshing;
        private bool indicVisible;
        /// <summary>
        /// The grid starts shown and the spinner off; the photo commands swap them.
        /// </summary>
        private bool gridVisible = true;
        private bool imageOptionVisible;
        private ImageSource _employeeProfilePic;

        public List<Users> UserList
        {
            get { return _userList; }
            set
            {
                _userList = value;
                OnPropertyChanged("UserList");
            }
        }
        public bool IsRefreshing
        {
            get { return isRefreshing; }
            set
            {
                isRefreshing = value;
                OnPropertyChanged("IsRefreshing");
            }
        }
        public bool IndicVisible
        {
            get { return indicVisible; }
            set
            {
                indicVisible = value;
                OnPropertyChanged("IndicVisible");
            }
        }
        public bool GridVisible
        {
            get { return gridVisible; }
            set
            {
                gridVisible = value;
                OnPropertyChanged("GridVisible");
            }
        }
        public bool ImageOptionVisible
        {
            get { return imageOptionVisible; }
            set
            {
                imageOptionVisible = value;
                OnPropertyChanged("ImageOptionVisible");
            }
        }
        public ImageSource employeeProfilePic
        {
            get { return _employeeProfilePic; }
            set
            {
                _employeeProfilePic = value;
                OnPropertyChanged("employeeProfilePic");
            }
        }
        public string DealerName { get; set; }
        public string DealerCity { get; set; }
        public List<EmployeeModel> DesignationList { get; set; }

        public StaffViewModel()
        {
            // The repositories come from the iMyInterface implementation that DependencyService
            // returns.
            iMyInterface _imyInterface = DependencyService.Get<iMyInterface>();
            _employeeRepository = _imyInterface.employeeRepository();
            _scheduleSupportModelRepository = _imyInterface.scheduleSupportModelRepository();
        }

        public StaffViewModel(int dealerId) : this()
        {
            this.dealerId = dealerId;
            // The form has no code field, so a member added here gets a local code of its own.
            EmployeeCode = "L" + DateTime.Now.Ticks;
            // Each entry carries only a Designation; the list serves as the four choices for the
            // form.
            DesignationList = new List<EmployeeModel>();
            DesignationList.Add(new EmployeeModel() { Designation = "Sales Consultant" });
            DesignationList.Add(new EmployeeModel() { Designation = "Service Advisor" });
            DesignationList.Add(new EmployeeModel() { Designation = "CRM Executive" });
            DesignationList.Add(new EmployeeModel() { Designation = "Job Controller" });
            getSupportData();
            getData();
        }

        /// <summary>
        /// Reads the dealer of the active schedule for the form, and lists that dealer's staff
        /// under the active schedule.
        /// </summary>
        public async void getData()
        {
            List<ScheduleSupportModel> scheduleList = await _scheduleSupportModelRepository.Get();
            // Takes the first row marked "Active" and expects one to exist, because its name, city
            // and ScheduleId are used below.
            ScheduleSupportModel currentSchedule = scheduleList.FirstOrDefault(x => x.currentSchedule == "Active");
            DealerName = currentSchedule.DealerName;
            DealerCity = currentSchedule.DealerCity;
            OnPropertyChanged("DealerName");
            OnPropertyChanged("DealerCity");

            List<EmployeeModel> empList = await _employeeRepository.Get();
            // Each matching employee becomes a Users row. ImageTag is "check_true.png" when
            // evaluationDone is "Y", and "minus.png" for any other value, null included.
            UserList = empList.Where(x => x.DealerId == dealerId && x.ScheduleId == currentSchedule.ScheduleId).Select(x => new Users()
            {
                Id = x.Id,
                EmployeeId = x.EmployeeId,
                EmployeeCode = x.EmployeeCode,
                EmployeeLocal = x.employeeLocal,
                DealerId = x.DealerId,
                ScheduleId = x.ScheduleId,
                Name = x.EmployeeName,
                Designation = x.Designation,
                ImageTag = x.evaluationDone == "Y" ? "check_true.png" : "minus.png",
                JoiningDate = x.JoiningDate,
                evaluationDone = x.evaluationDone,
                evaluationIndic = x.EvalutionIndic
            }).ToList();
        }

        /// <summary>
        /// Marks the rows of the tapped schedule "Active" and clears the mark on all others.
        /// </summary>
        public async void AddCurrentSchedule(int scheduleId)
        {
            List<ScheduleSupportModel> scheduleList = await _scheduleSupportModelRepository.Get();
            foreach (var item in scheduleList)
            {
                // Every row is rewritten. With rows for schedules 3, 3 and 5 and a scheduleId of
                // 3, the first two become "Active" and the third becomes null, so getData then
                // picks schedule 3.
                item.currentSchedule = item.ScheduleId == scheduleId ? "Active" : null;
            }
            // The whole list, with its marks changed, is passed back to Add in one call.
            await _scheduleSupportModelRepository.Add(scheduleList);
        }

        /// <summary>
        /// Sends the removal with the last working date; once the back end accepts it, the member
        /// is removed locally and the staff list opens again.
        /// </summary>
        public async void removeStaff(string code, int dealerId, string dealerName, string lastDate)
        {
            RestClient<EmployeeModel> apiService = new RestClient<EmployeeModel>();
            // Local rows change only when the back end returns true; on false, an alert shows and
            // nothing is removed.
            if (await apiService.RemoveStaff(code, dealerId, lastDate))
            {
                List<EmployeeModel> empList = await _employeeRepository.Get();
                // Removes every local row with this code and dealer, whatever its schedule, each
                // by its EmployeeId. The dealerId parameter is used here, not the field.
                foreach (var item in empList.Where(x => x.EmployeeCode == code && x.DealerId == dealerId).ToList())
                {
                    await _employeeRepository.Remove(item.EmployeeId);
                }
                NavigationService nav = new NavigationService();
                // The staff list reopens for the dealer that was passed in, with the given dealer
                // name.
                nav.NavigateToScheduleDetails(dealerId, dealerName);
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Alert", "Staff not removed. Please try again.", "OK");
            }
        }

        /// <summary>
        /// A picture from the camera or gallery is shown and kept as the new member's photo; a
        /// cancelled pick changes nothing.
        /// </summary>
        public void setPicture(MediaFile file)
        {
            // The grid and spinner are restored first, so a cancelled pick also brings the form
            // back.
            GridVisible = true;
            IndicVisible = false;
            if (file != null)
            {
                // Only the file path is kept, both as Photo and as the shown image; no bytes are
                // read or scaled here.
                Photo = file.Path;
                employeeProfilePic = ImageSource.FromFile(file.Path);
            }
        }

        public Command RefreshCommand
        {
            get
            {
                return new Command(() =>
                {
                    IsRefreshing = true;
                    getData();
                    IsRefreshing = false;
                });
            }
        }
        public Command uploadImageCommand
        {
            get
            {
                // Opens the same option panel as updateProfilePic.
                return new Command(() =>
                {
                    ImageOptionVisible = true;
                });
            }
        }
        public Command updateProfilePic
        {
            get
            {
                return new Command(() =>
                {
                    ImageOptionVisible = true;
                });
            }
        }
        public Command hideImageCommand
        {
            get
            {
                return new Command(() =>
                {
                    ImageOptionVisible = false;
                });
            }
        }
        public Command cameraCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // The option panel closes first, then the grid is hidden behind the spinner
                    // until setPicture runs.
                    ImageOptionVisible = false;
                    await CrossMedia.Current.Initialize();
                    IndicVisible = true;
                    GridVisible = false;
                    // Every capture here uses the fixed name staff.jpg in the Staff directory,
                    // unlike the per-member name on the staff profile page.
                    setPicture(await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions() { Directory = "Staff", Name = "staff.jpg" }));
                });
            }
        }
        public Command galleryCommand
        {
            get
            {
                return new Command(async () =>
                {
                    ImageOptionVisible = false;
                    await CrossMedia.Current.Initialize();
                    IndicVisible = true;
                    GridVisible = false;
                    // A cancelled pick passes null to setPicture, which then only restores the
                    // grid.
                    setPicture(await CrossMedia.Current.PickPhotoAsync());
                });
            }
        }
        public Command HomeCommand
        {
            get
            {
                return new Command(() =>
                {
                    NavigationService nav = new NavigationService();
                    nav.NavigateToSecondPage();
                });
            }
        }
    }
}
