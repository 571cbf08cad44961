/*
 * Shows one staff member of one schedule, with that member's skill list and picture, and submits
 * the member's evaluation. The constructor resolves nine stores through iMyInterface, keeps the
 * employee code and schedule id as the key for every lookup, and starts getData and getSkills
 * without waiting for either. getData fills the employee field that setPicture and
 * submitEvaluation later change and save, so both rely on it having finished. The photo commands
 * swap the content stack for a spinner while a picture is taken or picked. Submission posts five
 * stored record sets and, only if every post succeeds, marks the member evaluated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Plugin.Connectivity;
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
    /// Profile of one staff member under one schedule: details, picture, skills and the submit of
    /// the evaluation.
    /// </summary>
    public class StaffProfileViewModel : INotifyPropertyChanged
    {
        iMyInterface _imyInterface;
        IEmployeeRepository _employeeRepository;
        IScheduleSupportModelRepository _scheduleSupportModelRepository;
        ISkillMatricesRepository _skillMatricesRepository;
        IAnswersRepository _answersRepository;
        IKPIParametersRepository _kPIParametersRepository;
        ISA_KPIRepository _SA_KPIRepository;
        ICRM_KPIRepository _CRM_KPIRepository;
        IJC_KPIRepository _JC_KPIRepository;
        /// <summary>
        /// employeeCode and scheduleId together select the member's rows in every store read below.
        /// </summary>
        string employeeCode;
        long scheduleId;
        EmployeeModel employee;
        List<SkillMatrics> _skillMatrices;
        ImageSource _profilePic;
        bool isRefreshing;
        bool indic;
        /// <summary>
        /// stk and indic drive the content stack and its spinner; the stack starts shown and the
        /// spinner hidden.
        /// </summary>
        bool stk = true;
        bool imageOption;

        /// <summary>
        /// These plain properties raise no notice in their setters, so getData raises one for each
        /// by hand after filling them.
        /// </summary>
        public string employeeName { get; set; }
        public string employeeDesination { get; set; }
        public string dealerName { get; set; }
        public string city { get; set; }
        public string joiningDate { get; set; }
        public List<SkillMatrics> SkillMatrices
        {
            get { return _skillMatrices; }
            set
            {
                _skillMatrices = value;
                OnPropertyChanged("SkillMatrices");
                // listHeight is derived from the list, so its change notice is raised together
                // with the list's.
                OnPropertyChanged("listHeight");
            }
        }
        public int listHeight
        {
            // Allows sixty per skill row and gives 0 before any list is loaded; five skills give 5
            // × 60 = 300.
            get { return _skillMatrices == null ? 0 : _skillMatrices.Count * 60; }
        }
        public ImageSource ProfilePic
        {
            get { return _profilePic; }
            set
            {
                _profilePic = value;
                OnPropertyChanged("ProfilePic");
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
        public bool indicVisible
        {
            get { return indic; }
            set
            {
                indic = value;
                OnPropertyChanged("indicVisible");
            }
        }
        public bool stkVisible
        {
            get { return stk; }
            set
            {
                stk = value;
                OnPropertyChanged("stkVisible");
            }
        }
        public bool ImageOptionVisible
        {
            get { return imageOption; }
            set
            {
                imageOption = value;
                OnPropertyChanged("ImageOptionVisible");
            }
        }

        public StaffProfileViewModel(string employeeCode, long scheduleId)
        {
            _imyInterface = DependencyService.Get<iMyInterface>();
            _employeeRepository = _imyInterface.employeeRepository();
            _scheduleSupportModelRepository = _imyInterface.scheduleSupportModelRepository();
            _skillMatricesRepository = _imyInterface.skillMatricesRepository();
            _answersRepository = _imyInterface.answersRepository();
            _kPIParametersRepository = _imyInterface.kPIParametersRepository();
            _SA_KPIRepository = _imyInterface.iSA_KPIRepository();
            _CRM_KPIRepository = _imyInterface.CRM_KPIRepository();
            _JC_KPIRepository = _imyInterface.jC_KPIRepository();
            this.employeeCode = employeeCode;
            this.scheduleId = scheduleId;
            getData();
            getSkills();
        }

        /// <summary>
        /// Fills the member's details, and the dealer's name and city from the schedule row.
        /// </summary>
        public async void getData()
        {
            List<EmployeeModel> empList = await _employeeRepository.Get();
            // The member is the first row with this code under this schedule. The schedule row is
            // then matched by schedule id and by the member's dealer. Both rows are expected to
            // exist, because their fields are read next.
            employee = empList.FirstOrDefault(x => x.EmployeeCode == employeeCode && x.ScheduleId == scheduleId);
            List<ScheduleSupportModel> scheduleList = await _scheduleSupportModelRepository.Get();
            ScheduleSupportModel schedule = scheduleList.FirstOrDefault(x => x.ScheduleId == scheduleId && x.DealerId == employee.DealerId);
            employeeName = employee.EmployeeName;
            employeeDesination = employee.Designation;
            joiningDate = employee.JoiningDate;
            dealerName = schedule.DealerName;
            city = schedule.DealerCity;
            OnPropertyChanged("employeeName");
            OnPropertyChanged("employeeDesination");
            OnPropertyChanged("joiningDate");
            OnPropertyChanged("dealerName");
            OnPropertyChanged("city");
            // A picture taken on the device wins over the stored photo address.
            if (employee.uploadedPic != null)
            {
                byte[] pic = employee.uploadedPic;
                // Copying the array to a local makes the lambda keep these bytes, instead of
                // reading employee.uploadedPic again each time a stream is requested.
                ProfilePic = ImageSource.FromStream(() => new MemoryStream(pic));
            }
            else
            {
                ProfilePic = employee.Photo;
            }
        }

        public async void getSkills()
        {
            List<SkillMatrics> skillList = await _skillMatricesRepository.Get();
            // Keeps only this member's skills under this schedule, ordered by SkillMatrixId;
            // setting SkillMatrices also refreshes listHeight.
            SkillMatrices = skillList.Where(x => x.EmployeeCode == employeeCode && x.ScheduleId == scheduleId).OrderBy(x => x.SkillMatrixId).ToList();
        }

        /// <summary>
        /// Scales the taken or picked picture, shows it and stores it with the member; a cancelled
        /// pick changes nothing.
        /// </summary>
        public async void setPicture(MediaFile file)
        {
            if (file != null)
            {
                // The scaled bytes go both to the screen and to employee.uploadedPic, with
                // ImageUpdated set to "Y", and then the record is written back. This needs
                // employee to have been set by getData.
                byte[] pic = _imyInterface.ResizeImage(_imyInterface.ToByteArray(file.Path), 200, 200);
                ProfilePic = ImageSource.FromStream(() => new MemoryStream(pic));
                employee.uploadedPic = pic;
                employee.ImageUpdated = "Y";
                await _employeeRepository.Update(employee);
            }
            // Switches off the spinner that the camera and gallery commands switched on; this also
            // happens after a cancelled pick.
            indicVisible = false;
            stkVisible = true;
        }

        public Command RefreshCommand
        {
            get
            {
                return new Command(() =>
                {
                    IsRefreshing = true;
                    getSkills();
                    IsRefreshing = false;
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
                    // The option panel closes before the camera starts, and the stack stays hidden
                    // behind the spinner until setPicture brings it back.
                    ImageOptionVisible = false;
                    await CrossMedia.Current.Initialize();
                    indicVisible = true;
                    stkVisible = false;
                    // The file is named after the member, so code E12 is saved as E12.jpg in the
                    // Staff directory.
                    setPicture(await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions() { Directory = "Staff", Name = employeeCode + ".jpg" }));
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
                    indicVisible = true;
                    stkVisible = false;
                    setPicture(await CrossMedia.Current.PickPhotoAsync());
                });
            }
        }

        /// <summary>
        /// Posts the member's stored answers and KPI figures of this schedule; once all are
        /// accepted the member is marked evaluated and the staff list opens again.
        /// </summary>
        public Command submitEvaluation
        {
            get
            {
                return new Command(async () =>
                {
                    // Without a connection, the command shows an alert and returns before the
                    // spinner appears, so nothing is posted or changed.
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        await Application.Current.MainPage.DisplayAlert("OOPs something went wrong", "You might not have a working internet connection. Please check the network connection.", "Ok");
                        return;
                    }
                    indicVisible = true;
                    stkVisible = false;
                    // Each set is read from its store, filtered to this member and schedule, and
                    // posted on its own. The &= form always evaluates its right side, so all five
                    // posts run even after one fails. posted ends true only if every post returned
                    // true. For example, answers true, KPI parameters false and the rest true give
                    // false.
                    bool posted = await new RestClient<Answers>().PostStaffEvaluation((await _answersRepository.Get()).Where(x => x.EmployeeCode == employeeCode && x.ScheduleId == scheduleId).ToList());
                    posted &= await new RestClient<KPIParameters>().PostStaffEvaluation((await _kPIParametersRepository.Get()).Where(x => x.EmployeeCode == employeeCode && x.ScheduleId == scheduleId).ToList());
                    posted &= await new RestClient<SA_KPIModel>().PostStaffEvaluation((await _SA_KPIRepository.Get()).Where(x => x.EmployeeCode == employeeCode && x.ScheduleId == scheduleId).ToList());
                    posted &= await new RestClient<CRM_KPIModel>().PostStaffEvaluation((await _CRM_KPIRepository.Get()).Where(x => x.EmployeeCode == employeeCode && x.ScheduleId == scheduleId).ToList());
                    posted &= await new RestClient<JC_KPIModel>().PostStaffEvaluation((await _JC_KPIRepository.Get()).Where(x => x.EmployeeCode == employeeCode && x.ScheduleId == scheduleId).ToList());
                    // The spinner stops before the outcome is handled, so the alert appears over
                    // the restored stack.
                    indicVisible = false;
                    stkVisible = true;
                    if (posted)
                    {
                        // Saving evaluationDone as "Y" is what makes the staff list show
                        // check_true.png for this member.
                        employee.evaluationDone = "Y";
                        await _employeeRepository.Update(employee);
                        NavigationService nav = new NavigationService();
                        // Returns to the staff list of this member's dealer. DealerId is converted
                        // to int for the call, and dealerName comes from getData.
                        nav.NavigateToScheduleDetails(Convert.ToInt32(employee.DealerId), dealerName);
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Alert", "Evaluation not submitted. Please try again.", "OK");
                    }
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

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Each setter calls this with its own name, and getData calls it for the plain
            // properties.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
