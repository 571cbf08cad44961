/*
 * Lets a trainer record enquiry, booking and delivery counts plus a training status for the skill
 * passed to the constructor. The constructor resolves the repositories, starts getSupportData for
 * the active schedule id and the logged-in user id, and fills the fixed status list. It then fires
 * getData, which waits for those ids before loading a matching saved record. SaveCommand requires
 * a status, builds the record in saveData, then updates or adds it according to the update flag
 * set during loading, marks the skill row done and opens the employee's profile.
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
    public class KPIParametersViewModel : INotifyPropertyChanged
    {
        private IKPIParametersRepository _iKPIParametersRepository;
        private ILoginRepository _loginRepository;
        private IScheduleSupportModelRepository _scheduleSupportModelRepository;
        private IEmployeeRepository _employeeRepository;
        private ISkillMatricesRepository _skillMatricesRepository;
        public int KPIAnswerId { get; set; }
        /// <summary>
        /// Counts bound to the form; they are plain auto-properties, so the view refreshes them
        /// only through the OnPropertyChanged(string.Empty) call in getData.
        /// </summary>
        public int Enquires { get; set; }
        public int Bookings { get; set; }
        public int Deliveries { get; set; }
        private List<TrainingStatus> _trainingStatus;
        public List<TrainingStatus> TrainingStatusList
        {
            get { return _trainingStatus; }
            set
            {
                _trainingStatus = value;
                OnPropertyChanged("TrainingStatusList");
            }
        }
        public string traning { get; set; }
        /// <summary>
        /// The selected status; saveData stores its Status text, and getData restores it by
        /// matching that text against the status list.
        /// </summary>
        public TrainingStatus TStatus { get; set; }

        private List<KPIParameters> KPIAnswerList;

        bool isValid;
        int staffId, skillId;
        string staffName;
        /// <summary>
        /// Set true once getData finds a saved record, which switches SaveCommand from Add to
        /// Update.
        /// </summary>
        bool update;
        int scheduleId;
        string employeeCode;
        int userLoginId;
        /// <summary>
        /// Awaited by getData so that its filter uses the ids getSupportData sets.
        /// </summary>
        Task supportDataLoaded;

        public KPIParametersViewModel(SkillMatrics skill)
        {
            iMyInterface _imyInterface = DependencyService.Get<iMyInterface>();
            _iKPIParametersRepository = _imyInterface.kPIParametersRepository();
            _loginRepository = _imyInterface.loginRepository();
            _scheduleSupportModelRepository = _imyInterface.scheduleSupportModelRepository();
            _employeeRepository = _imyInterface.employeeRepository();
            _skillMatricesRepository = _imyInterface.skillMatricesRepository();
            staffId = Convert.ToInt32(skill.staffId);
            skillId = skill.SkillMatrixId;
            employeeCode = skill.EmployeeCode;
            supportDataLoaded = getSupportData();
            // Runs synchronously before getData reaches its lookup, which searches
            // _trainingStatus.
            getTrainingStatus();
            getData();
        }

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

        /// <summary>
        /// Writes the backing field directly, so no change event fires here; the list reaches the
        /// view through the all-properties notification at the end of getData. The three statuses
        /// have ids 1 to 3 and are matched by their text.
        /// </summary>
        public void getTrainingStatus()
        {
            _trainingStatus = new List<TrainingStatus>();
            _trainingStatus.Add(new TrainingStatus() { Id = 1, Status = "Finished Training" });
            _trainingStatus.Add(new TrainingStatus() { Id = 2, Status = "On Going" });
            _trainingStatus.Add(new TrainingStatus() { Id = 3, Status = "Starting Soon" });
        }
        /// <summary>
        /// Keeps the saved records that match trainer, schedule, employee code, staff id and skill;
        /// with several matches, the last one wins. A stored status text that is not in the list
        /// leaves TStatus null, so validate will ask for a selection. The else branch runs only
        /// when the repository returns no records at all, not when records exist but none match.
        /// </summary>
        public async void getData()
        {
            await supportDataLoaded;
            List<KPIParameters> kpiList = await _iKPIParametersRepository.Get();
            if (kpiList.Count > 0)
            {
                List<KPIParameters> matches = kpiList.Where(x => x.TrainnerId == userLoginId && x.ScheduleId == scheduleId && x.EmployeeCode == employeeCode && x.StaffId == staffId && x.SkillId == skillId).ToList();

                if (matches.Count > 0)
                {
                    update = true;
                    foreach (KPIParameters item in matches)
                    {
                        TrainingStatus trainingStatus = _trainingStatus.FirstOrDefault(x => x.Status == item.TrainingStatus);
                        KPIAnswerId = item.Id;
                        Enquires = item.NumberOfEnquiry;
                        Bookings = item.NumberOfBookings;
                        Deliveries = item.NumberOfDelivires;
                        TStatus = trainingStatus;
                    }
                }
            }
            else
            {
                Enquires = 0;
                Bookings = 0;
                Deliveries = 0;
            }
            // An empty name tells bindings that all properties changed, which refreshes the
            // counts, TStatus and the status list at once.
            OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Reads TStatus.Status directly, so validate must pass first, as it does in SaveCommand.
        /// Id is 0 for a new record. The matching skill matrix row gets the check_true.png image.
        /// </summary>
        public async Task saveData()
        {
            KPIAnswerList = new List<KPIParameters>();

            List<LoginModel> loginList = await _loginRepository.Get();
            if (loginList != null)
            {
                userLoginId = Convert.ToInt32(loginList[0].userID);
            }
            KPIAnswerList.Add(new KPIParameters()
            {
                Id = KPIAnswerId,
                TrainnerId = userLoginId,
                ScheduleId = scheduleId,
                SkillId = skillId,
                StaffId = staffId,
                NumberOfEnquiry = Enquires,
                NumberOfBookings = Bookings,
                NumberOfDelivires = Deliveries,
                TrainingStatus = TStatus.Status,
                EmployeeCode = employeeCode
            });

            List<SkillMatrics> skillMatricsList = await _skillMatricesRepository.Get();
            if (skillMatricsList != null)
            {
                SkillMatrics currentSkill = skillMatricsList.FirstOrDefault(x => x.SkillMatrixId == skillId && x.EmployeeCode == employeeCode && x.ScheduleId == scheduleId);
                currentSkill.StatusImg = "check_true.png";
                await _skillMatricesRepository.Update(currentSkill);
            }
        }
        /// <summary>
        /// Only the training status is required; the counts default to 0. isValid is set before the
        /// await, so SaveCommand sees it as soon as validate returns.
        /// </summary>
        public async void validate()
        {
            if (TStatus == null)
            {
                isValid = false;
                await Application.Current.MainPage.DisplayAlert("Alert", "Please select training status.", "OK");
            }
            else
            {
                isValid = true;
            }
        }
        /// <summary>
        /// Each get returns a new Command: validate, saveData, then an Update per record or an Add
        /// of the list, then a lookup of the employee name by code and schedule, then navigation to
        /// the profile.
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
                            foreach (KPIParameters answer in KPIAnswerList)
                            {
                                await _iKPIParametersRepository.Update(answer);
                            }

                        }
                        else
                        {
                            await _iKPIParametersRepository.Add(KPIAnswerList);
                        }

                        List<EmployeeModel> empList = await _employeeRepository.Get();
                        if (empList != null)
                        {
                            EmployeeModel currentEmployee = empList.FirstOrDefault(x => x.EmployeeCode == employeeCode && x.ScheduleId == scheduleId);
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
        /// Goes back to the second page; nothing is saved.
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
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
