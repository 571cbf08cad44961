/*
 * Lets a trainer enter or edit one service advisor KPI record (repeat repair, complaint rate,
 * CPTV, ART and JPCB usage) for the skill passed to the constructor. The constructor resolves the
 * repositories and starts getSupportData to find the active schedule id and the logged-in user id.
 * It then fires getData, which waits for that task before loading any matching saved record into
 * the bound properties. SaveCommand runs validate, builds the record in saveData, then updates or
 * adds it depending on whether getData found a match, and finally opens the employee's profile.
 * The update flag, scheduleId and userLoginId are shared state: the load path sets them and the
 * save path reads them.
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
    public class JC_KPIViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Set in Initialize; every data method below uses these, so Initialize must run before
        /// anything else.
        /// </summary>
        private IJC_KPIRepository _JC_KPIRepository;
        private ILoginRepository _loginRepository;
        private IScheduleSupportModelRepository _scheduleSupportModelRepository;
        private IEmployeeRepository _employeeRepository;
        private ISkillMatricesRepository _skillMatricesRepository;

        public int KPIAnswerId { get; set; }
        /// <summary>
        /// Text fields bound to the form; getData overwrites them from a saved record and saveData
        /// copies them into the record to store.
        /// </summary>
        public string repeateRepair { get; set; }
        public string serviveQualityComplaintRate { get; set; }
        public string cptv { get; set; }
        public string art { get; set; }
        public string usageOfJPCB { get; set; }
        /// <summary>
        /// Backing field of JPCB; the setter raises a change event so the bound switch follows
        /// values loaded by getData.
        /// </summary>
        bool _jpcb;

        public bool JPCB
        {
            get { return _jpcb; }

            set
            {
                _jpcb = value;
                OnPropertyChanged("JPCB");
            }
        }
        /// <summary>
        /// Rebuilt by each saveData call, then consumed by SaveCommand for its Add or Update call.
        /// </summary>
        private List<JC_KPIModel> KPIAnswerList;

        int staffId, skillId;
        string staffName, employeeCode;
        /// <summary>
        /// Stays false until getData finds a matching saved record; SaveCommand then updates
        /// instead of adding.
        /// </summary>
        bool update;
        int scheduleId;
        int userLoginId;
        /// <summary>
        /// Holds the getSupportData task so getData can await the ids it sets before filtering.
        /// </summary>
        Task supportDataLoaded;

        public JC_KPIViewModel(SkillMatrics skill)
        {
            // The repositories must exist before getSupportData and getData run below.
            Initialize();
            staffId = Convert.ToInt32(skill.staffId);
            skillId = skill.SkillMatrixId;
            employeeCode = skill.EmployeeCode;
            // Stored rather than awaited because a constructor cannot await; getData awaits it
            // instead.
            supportDataLoaded = getSupportData();
            // getData is async void, so the constructor returns at its first await and the form
            // fills in later.
            getData();
        }

        /// <summary>
        /// Takes the first schedule whose currentSchedule is "Active" and the first login record's
        /// user id; scheduleId stays 0 when no schedule is active.
        /// </summary>
        public async Task getSupportData()
        {
            List<ScheduleSupportModel> scheduleList = await _scheduleSupportModelRepository.Get();
            List<LoginModel> loginList = await _loginRepository.Get();

            if (scheduleList != null)
            {
                ScheduleSupportModel currentSchedule = scheduleList.FirstOrDefault(x => x.currentSchedule == "Active");
                if (currentSchedule != null)
                    scheduleId = currentSchedule.ScheduleId;
            }
            if (loginList != null)
            {
                userLoginId = Convert.ToInt32(loginList[0].userID);
            }

        }
        bool isValid;
        /// <summary>
        /// Reports only the first problem: all five fields empty gives one combined alert,
        /// otherwise it names the first empty field of repeat repair, complaint rate, CPTV and ART.
        /// usageOfJPCB counts only in the all-empty case. isValid is assigned before each await, so
        /// the caller sees the result as soon as validate returns, while the alert is still open.
        /// </summary>
        public async void validate()
        {
            if (string.IsNullOrWhiteSpace(repeateRepair) &&
                string.IsNullOrWhiteSpace(serviveQualityComplaintRate) &&
                string.IsNullOrWhiteSpace(cptv) &&
                string.IsNullOrWhiteSpace(art) &&
                string.IsNullOrWhiteSpace(usageOfJPCB))
            {
                isValid = false;
                await Application.Current.MainPage.DisplayAlert("Alert", "Please Enter Service Advisor KPI Details.", "OK");
            }

            else if (string.IsNullOrWhiteSpace(repeateRepair))
            {
                isValid = false;
                await Application.Current.MainPage.DisplayAlert("Alert", "Repeat Repair required.", "OK");
            }

            else if (string.IsNullOrWhiteSpace(serviveQualityComplaintRate))
            {
                isValid = false;
                await Application.Current.MainPage.DisplayAlert("Alert", "Service Quality Complaint Rate is required.", "OK");
            }

            else if (string.IsNullOrWhiteSpace(cptv))
            {
                isValid = false;
                await Application.Current.MainPage.DisplayAlert("Alert", "CPTV is required.", "OK");
            }

            else if (string.IsNullOrWhiteSpace(art))
            {
                isValid = false;
                await Application.Current.MainPage.DisplayAlert("Alert", "ART is required.", "OK");
            }

            else
            {
                isValid = true;
            }
        }
        /// <summary>
        /// Keeps the saved records that match this trainer, schedule, employee code and skill. With
        /// several matches, the loop leaves the last one's values in place. Most values go into
        /// plain auto-properties that raise no events, so the single
        /// OnPropertyChanged(string.Empty) tells bindings that every property changed.
        /// </summary>
        public async void getData()
        {
            await supportDataLoaded;
            List<JC_KPIModel> kpiList = await _JC_KPIRepository.Get();
            if (kpiList.Count > 0)
            {
                List<JC_KPIModel> matches = kpiList.Where(x => x.TrainnerId == userLoginId && x.ScheduleId == scheduleId && x.EmployeeCode == employeeCode && x.SkillId == skillId).ToList();

                if (matches.Count > 0)
                {
                    update = true;
                    foreach (JC_KPIModel item in matches)
                    {
                        // Only the exact text "Yes" turns the switch on; saveData writes "NO" for
                        // off, which reads back as false.
                        if (item.UsageJPCB == "Yes")
                        {
                            JPCB = true;
                        }
                        else
                        {
                            JPCB = false;
                        }
                        KPIAnswerId = Convert.ToInt32(item.Id);
                        repeateRepair = item.RepeatRepair;
                        serviveQualityComplaintRate = item.ServiceQualityComplaintRate;
                        cptv = item.CPTV;
                        art = item.ART;
                        usageOfJPCB = item.UsageJPCB;
                    }
                    OnPropertyChanged(string.Empty);
                }
            }
        }

        /// <summary>
        /// Builds the single record to store from the form fields and the current ids, re-reading
        /// the login user id first. Id is KPIAnswerId, which is 0 unless getData loaded an existing
        /// record. It also marks the matching skill matrix row with the check_true.png status
        /// image.
        /// </summary>
        public async Task saveData()
        {
            KPIAnswerList = new List<JC_KPIModel>();

            List<LoginModel> loginList = await _loginRepository.Get();
            if (loginList != null)
            {
                userLoginId = Convert.ToInt32(loginList[0].userID);
            }

            // The switch, not the text field, decides the stored value: on gives "Yes" and off
            // gives "NO".
            if (JPCB)
            {
                usageOfJPCB = "Yes";
            }
            else
            {
                usageOfJPCB = "NO";
            }

            KPIAnswerList.Add(new JC_KPIModel()
            {
                Id = KPIAnswerId,
                TrainnerId = userLoginId,
                ScheduleId = scheduleId,
                SkillId = skillId,
                StaffId = staffId,
                RepeatRepair = repeateRepair,
                ServiceQualityComplaintRate = serviveQualityComplaintRate,
                CPTV = cptv,
                ART = art,
                UsageJPCB = usageOfJPCB,
                EmployeeCode = employeeCode
            });
            // Finds the skill row by skill id, employee code and active schedule id.
            List<SkillMatrics> skillMatricsList = await _skillMatricesRepository.Get();
            if (skillMatricsList != null)
            {
                SkillMatrics currentSkill = skillMatricsList.FirstOrDefault(x => x.SkillMatrixId == skillId && x.EmployeeCode == employeeCode && x.ScheduleId == scheduleId);
                currentSkill.StatusImg = "check_true.png";
                await _skillMatricesRepository.Update(currentSkill);
            }
        }
        /// <summary>
        /// Each get returns a new Command. The save path is validate, then saveData, then an Update
        /// per record when update is true or one Add of the list otherwise, then a lookup of the
        /// employee's name for the profile page.
        /// </summary>
        public Command SaveCommand
        {
            get
            {
                return new Command(async () =>
                {
                    validate();
                    if (isValid == true)
                    {
                        await saveData();

                        if (update == true)
                        {
                            foreach (JC_KPIModel answer in KPIAnswerList)
                            {
                                await _JC_KPIRepository.Update(answer);
                            }

                        }
                        else
                        {
                            await _JC_KPIRepository.Add(KPIAnswerList);
                        }

                        List<EmployeeModel> empList = await _employeeRepository.Get();
                        if (empList != null)
                        {
                            EmployeeModel currentEmployee = empList.FirstOrDefault(x => x.ScheduleId == scheduleId && x.EmployeeCode == employeeCode);
                            // staffName stays unset when no employee matches, and navigation still
                            // goes ahead.
                            if (currentEmployee != null)
                                staffName = currentEmployee.EmployeeName;
                        }
                        NavigationService nav = new NavigationService();
                        nav.NavigateToUserProfile(employeeCode, staffName, scheduleId);
                    }
                });
            }
        }
        /// <summary>
        /// Resolves the repository factory through Xamarin's DependencyService and takes one
        /// repository of each kind from it.
        /// </summary>
        void Initialize()
        {
            iMyInterface _imyInterface = DependencyService.Get<iMyInterface>();
            _JC_KPIRepository = _imyInterface.jC_KPIRepository();
            _loginRepository = _imyInterface.loginRepository();
            _scheduleSupportModelRepository = _imyInterface.scheduleSupportModelRepository();
            _employeeRepository = _imyInterface.employeeRepository();
            _skillMatricesRepository = _imyInterface.skillMatricesRepository();
        }
        /// <summary>
        /// Returns to the second page without saving.
        /// </summary>
        public Command HomeCommand
        {
            get
            {
                return new Command(async () =>
                {
                    NavigationService nav = new NavigationService();
                    nav.NavigateToSecondPage();
                });
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName supplies the calling property's name when no name is passed.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
