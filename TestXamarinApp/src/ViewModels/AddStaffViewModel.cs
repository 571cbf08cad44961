/*
 * Gathers a new staff member's details from bound properties and stores them as one employee
 * record through the employee repository. The constructor gets the employee and schedule-support
 * repositories. getSupportData copies the active schedule's dealer id, schedule id and dealer name
 * into private fields. SaveEmployeeCommand then builds the record through SaveNewEmployee, adds
 * it, and opens the schedule details of that dealer. Those dealer and schedule fields are shared
 * between the steps, so both the saved record and the navigation depend on getSupportData having
 * run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using TestXamarinApp.Services;
using TestXamarinApp.Model;
using TestXamarinApp.Interfaces;
using TestXamarinApp.Views;
using Rg.Plugins.Popup.Services;
using Plugin.Geolocator;
using Plugin.Media.Abstractions;
using Plugin.Media;
using Plugin.Geolocator.Abstractions;
using Plugin.Share;
using Plugin.Share.Abstractions;
using System.Net.Http;
using ImageCircle.Forms.Plugin.Abstractions;

namespace TestXamarinApp.ViewModels
{
   public class AddStaffViewModel:INotifyPropertyChanged
    {
        private IEmployeeRepository _employeeRepository;
        private IScheduleSupportModelRepository _scheduleSupportModelRepository;
        private int dealerId, scheduleId;
        private string dealerName;
        private string _employeeName;
        private string _employeeCode;
        private string _employeeRole;
        private string _glmsID;
        private string _joiningDate;
        private string _mobileNumber;
        private string _emailID;
        private string _photo;
        private List<EmployeeModel> _newStaff;
        /// <summary>
        /// These auto-properties raise no PropertyChanged, so values set from code are not pushed
        /// to the view; the saved record reads whatever the bindings wrote.
        /// </summary>
        public string EmployeeName
        {
            get;set;
        }
        public string EmployeeCode
        {
            get; set;
        }
        /// <summary>
        /// The selected role is a whole EmployeeModel, but only its Designation goes into the saved
        /// record; with no selection the designation is null.
        /// </summary>
        public EmployeeModel EmployeeRole
        {
            get; set;
        }
        public string GLMSID
        {
            get; set;
        }
        /// <summary>
        /// Defaults to the moment the view model was created, so an untouched date picker saves the
        /// current date.
        /// </summary>
        public DateTime JoiningDate
        {
            get; set;
        } = DateTime.Now;
        public string MobileNumber
        {
            get; set;
        }
        public string EmailID
        {
            get; set;
        }
        public string Photo
        {
            get; set;
        }
        public AddStaffViewModel()
        {
            // Both repositories come from the implementation of iMyInterface that
            // DependencyService returns.
            iMyInterface myInterface = DependencyService.Get<iMyInterface>();
            _employeeRepository = myInterface.employeeRepository();
            _scheduleSupportModelRepository = myInterface.scheduleSupportModelRepository();
        }
        /// <summary>
        /// Takes the dealer and schedule from the first schedule whose currentSchedule is "Active".
        /// dealerId stays 0 until this finishes, and also stays 0 when the repository returns null or
        /// no schedule is active.
        /// </summary>
        public async void getSupportData()
        {
            var ScheduleSupportList = await _scheduleSupportModelRepository.Get();
            if (ScheduleSupportList != null)
            {
                var activeSchedule = ScheduleSupportList.FirstOrDefault(x => x.currentSchedule == "Active");
                if (activeSchedule != null)
                {
                    dealerId = activeSchedule.DealerId;
                    scheduleId = activeSchedule.ScheduleId;
                    dealerName = activeSchedule.DealerName;
                }

            }
        }
        public void SaveNewEmployee()
        {
            // A fresh one-element list is made on each call, so a second save never resends the
            // previous record. The joining date is written as a two-digit day, a two-digit month
            // and a four-digit year separated by hyphens. City, IsSales, Rec_State and
            // employeeLocal are fixed codes, not user input.
            _newStaff = new List<EmployeeModel>();
            _newStaff.Add(new EmployeeModel()
            {
                DealerId = dealerId,
                EmployeeName = EmployeeName,
                EmployeeCode = EmployeeCode,
                GLMSId = GLMSID,
                Email = EmailID,
                Photo = Photo,
                Mobile = MobileNumber,
                JoiningDate = JoiningDate.ToString("dd-MM-yyyy"),
                Designation = EmployeeRole?.Designation,
                ScheduleId = scheduleId,
                City = "Delhi",
                IsSales = "AS",
                Rec_State = "I",
                employeeLocal = "L"

            });
        }
        /// <summary>
        /// Each read creates a new Command. The list is rebuilt just before Add, so the saved
        /// record holds the form values at the moment of the tap; the staff list then opens again.
        /// </summary>
        public Command SaveEmployeeCommand
        {
            get
            {
                return new Command(async () =>
                {
                    SaveNewEmployee();
                    await _employeeRepository.Add(_newStaff);
                    NavigationService nav = new NavigationService();
                    nav.NavigateToScheduleDetails(dealerId, dealerName);
                });
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
