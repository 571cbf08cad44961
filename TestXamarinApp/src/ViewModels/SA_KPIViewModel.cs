/*
 * Drives a form that records Service Advisor KPI scores for one staff member's skill entry. The
 * constructor resolves the repositories and copies the skill's identifiers. It then starts loading
 * the active schedule and logged-in user, and fills the form from any matching saved record once
 * that load finishes. On save, the command validates the five text scores and derives an
 * appearance score from four checkboxes. It then updates or adds the KPI record, marks the skill
 * matrix entry with a status image, and navigates to the employee's profile.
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
    /// <summary>
    /// Plain auto-properties below raise no change events, so the view refreshes only through the
    /// blanket notification in getData.
    /// </summary>
    public class SA_KPIViewModel : INotifyPropertyChanged
    {
        #region Variables
        #region Repository
        /// <summary>
        /// Repositories are filled by Initialize, which must run before any other member touches
        /// them.
        /// </summary>
        ISA_KPIRepository _SA_KPIRepository;
        ILoginRepository _loginRepository;
        IScheduleSupportModelRepository _scheduleSupportModelRepository;
        IEmployeeRepository _employeeRepository;
        ISkillMatricesRepository _skillMatricesRepository;
        #endregion

        #region ServiceAdvisior KPI
        int staffId;
        string staffName;
        string employeeCode;
        int skillId;
        /// <summary>
        /// True once getData finds a saved record for this trainer, schedule, employee and skill;
        /// SaveCommand then updates instead of adding.
        /// </summary>
        bool update;
        int scheduleId;
        int userLoginId;
        /// <summary>
        /// Task of the schedule and login lookup, kept so getData can wait for scheduleId and
        /// userLoginId before filtering saved records.
        /// </summary>
        Task supportDataLoaded;
        /// <summary>
        /// Result of the last validate call, read by SaveCommand right after it.
        /// </summary>
        bool isValid;
        /// <summary>
        /// Weighted points for each appearance checkbox, summed into SA_Appearance by saveData.
        /// </summary>
        int HairAnswer;
        int ShoesAnswer;
        int UniformAnswer;
        int ICardAnswer;
        #endregion

        #region Answer List
        /// <summary>
        /// Rebuilt by each saveData call with a single record, then written by SaveCommand.
        /// </summary>
        List<SA_KPIModel> KPIAnswerList;
        #endregion
        #endregion

        #region Getter/Setter
        /// <summary>
        /// Id of the loaded record, or 0 when none was found, passed back as the Id on save.
        /// </summary>
        public int KPIAnswerId { get; set; }
        public string onTimeDelivery { get; set; }
        public string onTimeService { get; set; }
        public string sameDayDelivery { get; set; }
        public string SA_Appearance { get; set; }
        public string instantFeedback { get; set; }
        public string repeatRepair { get; set; }
        public bool Hair { get; set; }
        public bool Shoes { get; set; }
        public bool Uniform { get; set; }
        public bool ICard { get; set; }
        #endregion

        #region Functions
        /// <summary>
        /// Initialize comes first because getSupportData and getData use the repositories; getData
        /// is not awaited, so the form can appear empty until the lookups finish.
        /// </summary>
        public SA_KPIViewModel(SkillMatrics skill)
        {
            Initialize();
            staffId = Convert.ToInt32(skill.staffId);
            skillId = skill.SkillMatrixId;
            employeeCode = skill.EmployeeCode;
            supportDataLoaded = getSupportData();

            getData();
        }
        /// <summary>
        /// Takes scheduleId from the first schedule whose currentSchedule is "Active" and
        /// userLoginId from the first login entry; both stay 0 if their list is null or no schedule
        /// matches.
        /// </summary>
        public async Task getSupportData()
        {
            var scheduleList = await _scheduleSupportModelRepository.Get();
            var loginList = await _loginRepository.Get();
            if (scheduleList != null)
            {
                var schedule = scheduleList.FirstOrDefault(x => x.currentSchedule == "Active");
                if (schedule != null)
                {
                    scheduleId = schedule.ScheduleId;
                }
            }
            if (loginList != null)
            {
                userLoginId = Convert.ToInt32(loginList[0].userID);
            }
        }
        /// <summary>
        /// Checks fields in a fixed order and alerts on the first blank one, or with a general
        /// message when all five are blank. SA_Appearance is not checked because saveData computes
        /// it.
        /// </summary>
        public async void validate()
        {
            if (string.IsNullOrWhiteSpace(onTimeDelivery) &&
                string.IsNullOrWhiteSpace(onTimeService) &&
                string.IsNullOrWhiteSpace(sameDayDelivery) &&
                string.IsNullOrWhiteSpace(instantFeedback) &&
                string.IsNullOrWhiteSpace(repeatRepair))
            {
                // Each branch sets isValid before its first await, so the part of the method that
                // runs before returning to SaveCommand already holds the result, even though
                // SaveCommand does not await this method.
                isValid = false;
                await Application.Current.MainPage.DisplayAlert("Alert", "Please Enter Service Advisor KPI Details.", "OK");
            }
            else if (string.IsNullOrWhiteSpace(onTimeDelivery))
            {
                isValid = false;
                await Application.Current.MainPage.DisplayAlert("Alert", "On Time Delivery required.", "OK");
            }
            else if (string.IsNullOrWhiteSpace(onTimeService))
            {
                isValid = false;
                await Application.Current.MainPage.DisplayAlert("Alert", "Express Service On Time Delivery is required.", "OK");
            }
            else if (string.IsNullOrWhiteSpace(sameDayDelivery))
            {
                isValid = false;
                await Application.Current.MainPage.DisplayAlert("Alert", "Same Day Delivery is required.", "OK");
            }
            else if (string.IsNullOrWhiteSpace(instantFeedback))
            {
                isValid = false;
                await Application.Current.MainPage.DisplayAlert("Alert", "Instant Feedback is required.", "OK");
            }
            else if (string.IsNullOrWhiteSpace(repeatRepair))
            {
                isValid = false;
                await Application.Current.MainPage.DisplayAlert("Alert", "Repeat Repair is required.", "OK");
            }
            else
            {
                isValid = true;
            }
        }
        /// <summary>
        /// Loads the saved KPI record for this trainer, schedule, employee and skill into the form
        /// fields. When several records match, the fields end up holding the last one.
        /// </summary>
        public async void getData()
        {
            // Without this wait, userLoginId and scheduleId could still be 0 and the filter would
            // miss an existing record.
            await supportDataLoaded;
            List<SA_KPIModel> data = await _SA_KPIRepository.Get();
            if (data.Count > 0)
            {
                List<SA_KPIModel> SA_KPIList = data.Where(x => x.TrainnerId == userLoginId && x.ScheduleId == scheduleId && x.EmployeeCode == employeeCode && x.SkillId == skillId).ToList();
                if (SA_KPIList.Count > 0)
                {
                    update = true;
                    foreach (SA_KPIModel item in SA_KPIList)
                    {
                        KPIAnswerId = Convert.ToInt32(item.Id);
                        onTimeDelivery = item.OnTimeDelivery;
                        onTimeService = item.ExpressServiceOnTimeDelivery;
                        sameDayDelivery = item.SameDayDelivery;
                        SA_Appearance = item.Appearance;
                        instantFeedback = item.InstantFeedback;
                        repeatRepair = item.RepeatRepair;
                        Hair = item.CombedHair;
                        Shoes = item.PolishedShoes;
                        Uniform = item.ProperUniform;
                        ICard = item.IdentityCard;
                    }
                    // An empty property name tells bindings that every property changed, which is
                    // the only way these auto-properties reach the view.
                    OnPropertyChanged(string.Empty);
                }
            }
        }
        /// <summary>
        /// Builds the record to save and marks the skill matrix entry as done. It does not write
        /// the KPI record itself; SaveCommand does that afterwards using KPIAnswerList.
        /// </summary>
        public async Task saveData()
        {
            KPIAnswerList = new List<SA_KPIModel>();
            // Login is read again here so TrainnerId reflects the current login even if the
            // constructor's lookup had not finished.
            var loginList = await _loginRepository.Get();
            if (loginList != null)
            {
                userLoginId = Convert.ToInt32(loginList[0].userID);
            }

            if (Hair == true)
            {
                HairAnswer = 2;
            }
            else
            {
                HairAnswer = 0;
            }
            if (Shoes == true)
            {
                ShoesAnswer = 2;
            }
            else
            {
                ShoesAnswer = 0;
            }
            if(Uniform == true)
            {
                UniformAnswer = 4;
            }
            else
            {
                UniformAnswer = 0;
            }
            if(ICard == true)
            {
                ICardAnswer = 2;
            }
            else
            {
                ICardAnswer = 0;
            }
            // Appearance is a score out of 10. For example, Hair and Uniform checked with Shoes
            // and ICard unchecked gives 2 + 0 + 4 + 0 = "6", which overwrites any loaded value.
            SA_Appearance = (HairAnswer + ShoesAnswer + UniformAnswer + ICardAnswer).ToString();
            KPIAnswerList.Add(new SA_KPIModel
            {
                Id = KPIAnswerId,
                TrainnerId = userLoginId,
                ScheduleId = scheduleId,
                SkillId = skillId,
                StaffId = staffId,
                OnTimeDelivery = onTimeDelivery,
                ExpressServiceOnTimeDelivery = onTimeService,
                SameDayDelivery = sameDayDelivery,
                Appearance = SA_Appearance,
                InstantFeedback = instantFeedback,
                RepeatRepair = repeatRepair,
                EmployeeCode = employeeCode,
                CombedHair = Hair,
                PolishedShoes = Shoes,
                ProperUniform = Uniform,
                IdentityCard = ICard
            });
            var skillMatricsList = await _skillMatricesRepository.Get();
            if (skillMatricsList != null)
            {
                // The matching entry must share skill, employee code and the active schedule; if
                // none matches, no status is changed.
                var currentSkill = skillMatricsList.FirstOrDefault(x => x.SkillMatrixId == skillId && x.EmployeeCode == employeeCode && x.ScheduleId == scheduleId);
                if (currentSkill != null)
                {
                    // Sets the image name that marks this skill entry as completed.
                    currentSkill.StatusImg = "check_true.png";
                    await _skillMatricesRepository.Update(currentSkill);
                }
            }
        }
        #endregion
        #region Relay Commands
        /// <summary>
        /// Each read of the getter creates a new Command; the whole flow runs inside it, so nothing
        /// is saved or navigated when validation fails.
        /// </summary>
        public Command SaveCommand
        {
            get
            {
                return new Command(async () =>
                {
                    validate();
                    if (isValid)
                    {
                        await saveData();
                        // Existing records are updated one by one; a new record goes in through
                        // Add with the whole list.
                        if (update == true)
                        {
                            foreach (SA_KPIModel answer in KPIAnswerList)
                            {
                                await _SA_KPIRepository.Update(answer);
                            }
                        }
                        else
                        {
                            await _SA_KPIRepository.Add(KPIAnswerList);
                        }

                        var empList = await _employeeRepository.Get();
                        if (empList != null)
                        {
                            // The employee name is looked up only for navigation; if no employee
                            // matches, staffName keeps its earlier value, which is null unless set
                            // before.
                            var currentEmployee = empList.FirstOrDefault(x => x.ScheduleId == scheduleId && x.EmployeeCode == employeeCode);
                            if (currentEmployee != null)
                            {
                                staffName = currentEmployee.EmployeeName;
                            }
                        }
                        NavigationService navigationService = new NavigationService();
                        navigationService.NavigateToUserProfile(employeeCode, staffName, scheduleId);
                    }
                });
            }
        }
        #endregion

        #region Re/Intialization
        void Initialize()
        {
            // All repositories come from one platform service registered with DependencyService.
            iMyInterface myInterface = DependencyService.Get<iMyInterface>();
            _SA_KPIRepository = myInterface.iSA_KPIRepository();
            _loginRepository = myInterface.loginRepository();
            _scheduleSupportModelRepository = myInterface.scheduleSupportModelRepository();
            _employeeRepository = myInterface.employeeRepository();
            _skillMatricesRepository = myInterface.skillMatricesRepository();
        }
        #endregion
        #region Home Relay Command
        /// <summary>
        /// Leaves the form without saving, navigating back to the second page.
        /// </summary>
        public Command HomeCommand
        {
            get
            {
                return new Command(async () =>
                {
                    NavigationService navigationService = new NavigationService();
                    navigationService.NavigateToSecondPage();
                });
            }
        }
        #endregion
        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name; getData instead passes an empty
        /// string to refresh all bindings.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
