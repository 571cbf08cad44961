/*
 * Loads, checks and saves one set of seven service-advisor KPI answers for a single skill-matrix
 * entry. The constructor copies the staff id, skill id and employee code from the given
 * SkillMatrics and starts getSupportData, which sets scheduleId and userLoginId. getData waits for
 * that, then prefills the answers from a matching saved record and sets update. SaveCommand runs
 * validate and then saveData, which builds KPIAnswerList, adds it and marks the skill's status
 * image. The command then updates or adds the list again according to update, looks up the staff
 * name and opens the user profile.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using TestXamarinApp.Interfaces;
using TestXamarinApp.Model;
using TestXamarinApp.Services;
using Xamarin.Forms;

namespace TestXamarinApp.ViewModels
{
    class CRM_KPIViewModel: INotifyPropertyChanged
    {
        ICRM_KPIRepository _CRM_KPIRepository;
        ILoginRepository _loginRepository;
        IScheduleSupportModelRepository _scheduleSupportModelRepository;
        IEmployeeRepository _employeeRepository;
        ISkillMatricesRepository _skillMatricesRepository;
        /// <summary>
        /// Zero until getData finds a saved answer; saveData writes it as the record Id, which ties
        /// a later update to that record.
        /// </summary>
        public int KPIAnswerId { get; set; }
        private int staffId;
        private string staffName;
        private string employeeCode;
        private int skillId;
        /// <summary>
        /// Seven plain string answers bound to the form; they raise no change events themselves,
        /// which is why getData signals all properties at once.
        /// </summary>
        public string serviveRemainderRate { get; set; }
        public string appointmentRatio { get; set; }
        public string PSF_ActivityRatio { get; set; }
        public string customerComplaintRate { get; set; }
        public string complaintResolutionRate { get; set; }
        public string openComplaints { get; set; }
        public string customerSatisfactionRate { get; set; }
        /// <summary>
        /// Set only by getData when a saved answer matches and never cleared, so SaveCommand
        /// chooses Update over Add for the rest of this view model's life.
        /// </summary>
        private bool update;
        private int scheduleId;
        private int userLoginId;
        /// <summary>
        /// Holds the constructor's getSupportData task so getData can await it and filter with the
        /// loaded scheduleId and userLoginId instead of zeros.
        /// </summary>
        private Task supportDataLoaded;
        /// <summary>
        /// Written by validate in every branch before its first await, so SaveCommand can read the
        /// result right after the call.
        /// </summary>
        private bool isValid;
        List<CRM_KPIModel> KPIAnswerList;

        /// <summary>
        /// Initialize must run first because both loaders use the repositories. The constructor
        /// returns before either loader finishes; getData waits for getSupportData.
        /// </summary>
        public CRM_KPIViewModel(SkillMatrics skill)
        {
            Initialize();
            // The staff id is converted to int, while skill id and employee code are copied as
            // they are; with scheduleId and the trainer id they form the key that getData and
            // saveData match on.
            staffId = Convert.ToInt32(skill.staffId);
            skillId = skill.SkillMatrixId;
            employeeCode = skill.EmployeeCode;
            supportDataLoaded = getSupportData();
            getData();
        }
        public async Task getSupportData()
        {
            var scheduleList = await _scheduleSupportModelRepository.Get();
            var userList = await _loginRepository.Get();
            if (scheduleList != null)
            {
                // Only the first schedule whose currentSchedule is "Active" counts; with none,
                // scheduleId keeps its previous value, zero at first.
                var activeSchedule = scheduleList.FirstOrDefault(x => x.currentSchedule == "Active");
                if (activeSchedule != null)
                    scheduleId = activeSchedule.ScheduleId;

            }
            if (userList != null)
            {
                // The trainer id comes from the first login record's userID.
                userLoginId = Convert.ToInt32(userList[0].userID);
            }
        }
        public async void validate()
        {
            // The all-blank case is checked first so an empty form gets one general alert;
            // otherwise only the first blank field in this fixed order is reported. For example,
            // with only appointmentRatio and openComplaints blank, the alert names Appointment
            // Ratio, and Open Complaints is reported on the next attempt.
            if (string.IsNullOrWhiteSpace(serviveRemainderRate) && string.IsNullOrWhiteSpace(appointmentRatio) && string.IsNullOrWhiteSpace(PSF_ActivityRatio) && string.IsNullOrWhiteSpace(customerComplaintRate) && string.IsNullOrWhiteSpace(complaintResolutionRate) &&
                string.IsNullOrWhiteSpace(openComplaints) && string.IsNullOrWhiteSpace(customerSatisfactionRate) )
            {
                isValid = false;
                await Application.Current.MainPage.DisplayAlert("Alert", "Please Enter Service Advisor KPI Details.", "OK");
            }
            else if (string.IsNullOrWhiteSpace(serviveRemainderRate))
            {
                isValid = false;
                await Application.Current.MainPage.DisplayAlert("Alert", "Service Reminder Rate required.", "OK");
            }
            else if (string.IsNullOrWhiteSpace(appointmentRatio))
            {
                isValid = false;
                await Application.Current.MainPage.DisplayAlert("Alert", "Appointment Ratio is required.", "OK");
            }
            else if (string.IsNullOrWhiteSpace(PSF_ActivityRatio))
            {
                isValid = false;
                await Application.Current.MainPage.DisplayAlert("Alert", "PSF Activity Ratio is required.", "OK");
            }
            else if (string.IsNullOrWhiteSpace(customerComplaintRate))
            {
                isValid = false;
                await Application.Current.MainPage.DisplayAlert("Alert", "Customer Complaint Rate (PSF) is required.", "OK");
            }
            else if (string.IsNullOrWhiteSpace(complaintResolutionRate))
            {
                isValid = false;
                await Application.Current.MainPage.DisplayAlert("Alert", "Complaint Resolution Rate is required.", "OK");
            }
            else if (string.IsNullOrWhiteSpace(openComplaints))
            {
                isValid = false;
                await Application.Current.MainPage.DisplayAlert("Alert", "Open Complaints is required.", "OK");
            }
            else if (string.IsNullOrWhiteSpace(customerSatisfactionRate))
            {
                isValid = false;
                await Application.Current.MainPage.DisplayAlert("Alert", "Customer Satisfaction Rate is required.", "OK");
            }
            else
            {
                isValid = true;
            }
        }
        /// <summary>
        /// Looks for a saved answer matching this trainer, schedule, employee code and skill, using
        /// the userLoginId and scheduleId that getSupportData set. Any match sets update.
        /// With several matches, the fields end up holding the last match's values.
        /// </summary>
        public async void getData()
        {
            await supportDataLoaded;
            List<CRM_KPIModel> finalKPIAnswerList = await _CRM_KPIRepository.Get();

            if (finalKPIAnswerList != null)
            {
                var localList = finalKPIAnswerList.Where(x => x.TrainnerId == userLoginId && x.ScheduleId == scheduleId && x.EmployeeCode == employeeCode && x.SkillId == skillId).ToList();
                if (localList.Count > 0)
                {
                    update = true;
                    foreach (var obj in localList)
                    {
                        KPIAnswerId = Convert.ToInt32(obj.Id);
                        serviveRemainderRate = obj.ServiceReminderRate;
                        appointmentRatio = obj.AppointmentRatio;
                        PSF_ActivityRatio = obj.PSFActivityRatio;
                        customerComplaintRate = obj.CustomerComplaintRate;
                        complaintResolutionRate = obj.ComplaintResolutionRate;
                        openComplaints = obj.OpenComplaints;
                        customerSatisfactionRate = obj.CustomerSatisfactionRate;
                    }
                    // An empty property name tells bindings that every property changed, so all
                    // seven fields refresh after being set directly.
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
                }
            }
        }
        public async Task saveData()
        {
            KPIAnswerList = new List<CRM_KPIModel>();
            // The login list is read again here, so the trainer id is set even if getSupportData
            // has not finished.
            var userList = await _loginRepository.Get();
            if(userList!=null)
            {
                userLoginId = Convert.ToInt32(userList[0].userID);

            }
            KPIAnswerList.Add(new CRM_KPIModel()
            {
                Id = KPIAnswerId,
                TrainnerId = userLoginId,
                ScheduleId = scheduleId,
                SkillId = skillId,
                StaffId = staffId,
                ServiceReminderRate = serviveRemainderRate,
                AppointmentRatio = appointmentRatio,
                PSFActivityRatio = PSF_ActivityRatio,
                CustomerComplaintRate = customerComplaintRate,
                ComplaintResolutionRate = complaintResolutionRate,
                OpenComplaints = openComplaints,
                CustomerSatisfactionRate = customerSatisfactionRate,
                EmployeeCode = employeeCode,

            });
            // The skill status changes only when Add reports success; the skill entry is found by
            // skill id, employee code and schedule id, the same keys that identify the answer.
            if (await _CRM_KPIRepository.Add(KPIAnswerList))
            {

                var SkillList = await _skillMatricesRepository.Get();
                if (SkillList != null)
                {
                    var currentSkill = SkillList.FirstOrDefault(x => x.SkillMatrixId == skillId && x.EmployeeCode == employeeCode && x.ScheduleId == scheduleId);
                    currentSkill.StatusImg = "check_true.png";
                    await _skillMatricesRepository.Update(currentSkill);

                }

            }

        }
        /// <summary>
        /// validate is async void and returns to this lambda at its first await, after it has set
        /// isValid. saveData is awaited, so KPIAnswerList holds the record it built.
        /// </summary>
        public Command SaveCommand
        {
            get
            {
                return new Command(async () =>
                {
                    validate();
                    if(isValid)
                    {
                        await saveData();
                        // When a saved answer matched, each record goes to Update one by one;
                        // otherwise the whole list goes to Add.
                        if (update)
                        {
                            foreach (var obj in KPIAnswerList)
                            {
                                await _CRM_KPIRepository.Update(obj);
                            }
                        }
                        else
                        {

                            await _CRM_KPIRepository.Add(KPIAnswerList);

                        }
                        // The staff name for navigation is looked up by schedule and employee
                        // code; with no match, staffName keeps its earlier value, null at first,
                        // and navigation still happens.
                        var EmployeeList = await _employeeRepository.Get();
                        if (EmployeeList != null)
                        {
                            var EmployeeDetail = EmployeeList.FirstOrDefault(x => x.ScheduleId == scheduleId && x.EmployeeCode == employeeCode);
                            if (EmployeeDetail != null)
                                staffName = EmployeeDetail.EmployeeName;
                        }
                        NavigationService locNavigationService = new NavigationService();
                        locNavigationService.NavigateToUserProfile(employeeCode, staffName,scheduleId);

                    }
                });



                   
            }

        }
        private void Initialize()
        {
            // Each repository comes from the implementation of iMyInterface that DependencyService
            // returns.
            iMyInterface myInterface = DependencyService.Get<iMyInterface>();
            _CRM_KPIRepository = myInterface.CRM_KPIRepository();
            _loginRepository = myInterface.loginRepository();
            _scheduleSupportModelRepository = myInterface.scheduleSupportModelRepository();
            _employeeRepository = myInterface.employeeRepository();
            _skillMatricesRepository = myInterface.skillMatricesRepository();
        }
        public Command HomeCommand
        {
            get
            {
                // Leaves the KPI form without saving the current answers.
                return new Command(async () =>
                {
                    Services.NavigationService locNavigationService = new Services.NavigationService();
                    locNavigationService.NavigateToSecondPage();

                });
            }
        }
        /// <summary>
        /// Raised only from getData, with an empty property name.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

    }
}
