/*
 * Backs the login screen: it validates the user name and password and checks them against a remote
 * service. For a user whose Indic is "T", it stores the login and user details locally before
 * moving to the second page. The stored LoginModel supplies the userID that the KPI screens read
 * as the trainer id. Visible and stkview flip while a request is running and flip back when it
 * fails or the user is not "T". After any accepted login the app subscribes to push notifications
 * under the user id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Plugin.Connectivity;
using Plugin.FirebasePushNotification;
using TestXamarinApp.Interfaces;
using TestXamarinApp.Model;
using TestXamarinApp.Services;
using Xamarin.Forms;
namespace TestXamarinApp.ViewModels
{
    public class LoginViewModel : INotifyPropertyChanged
    {
        private IScheduleRepository _scheduleRepository;
        private IDealerRepository _dealerRepository;
        private IEmployeeRepository _employeeRepository;

        private IDEQuestionsRepository _deQuestionsRepository;
        private IQuestionRepository _questionRepository;
        private IScheduleSupportModelRepository _scheduleSupportModelRepository;
        private ISkillMatricesRepository _skillMatricesRepository;
        private IDESkillParametersRepository _dESkillParametersRepository;
        private ILoginUserDetailRepository _loginUserDetailRepository;
        private ILoginRepository _loginRepository;
        

        /// <summary>
        /// Every path here keeps Visible and stkview opposite: true and false while a login runs,
        /// false and true otherwise.
        /// </summary>
        bool _visible;
        bool _stkview;
        public bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                OnPropertyChanged("Visible");
            }
        }
        public bool stkview
        {
            get { return _stkview; }
            set
            {
                _stkview = value;
                OnPropertyChanged("stkview");
            }
        }
        public string Username { get; set; }
        public string Password { get; set; }
        bool isValid;
        public long UserID;
        public string ScheduleID;
        /// <summary>
        /// Id of the accepted user, kept so the push subscription after the branch can use it.
        /// </summary>
        private long loginUserId;
        public async void validationCheck()
        {
            if (string.IsNullOrWhiteSpace(Username) && string.IsNullOrWhiteSpace(Password))
            {
                isValid = false;
                await Application.Current.MainPage.DisplayAlert("Alert", "UserName and Password can't be empty. Please enter your UserName and Password.", "OK");
            }

            else if (string.IsNullOrWhiteSpace(Username))
            {
                isValid = false;
                await Application.Current.MainPage.DisplayAlert("Alert", "UserName can't be empty. Please enter the UserName to continue.", "OK");
            }

            else if (string.IsNullOrWhiteSpace(Password))
            {
                isValid = false;
                await Application.Current.MainPage.DisplayAlert("Alert", "Password can't be empty. Please enter the Password to continue.", "OK");
            }
            else if (Regex.Match(Username, @"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,3})+)$").Success)
            {
                isValid = true;
            }

            else
            {
                isValid = false;
                await Application.Current.MainPage.DisplayAlert("Alert", "Please enter valid UserName.", "OK");
            }
        }

        /// <summary>
        /// Starts with the form shown (stkview true) and Visible false, then resolves each
        /// repository through DependencyService.
        /// </summary>
        public LoginViewModel()
        {
            _visible = false;
            _stkview = true;
            iMyInterface _imyInterface = DependencyService.Get<iMyInterface>();
            _dealerRepository = _imyInterface.dealerRepository();
            _scheduleRepository = _imyInterface.scheduleRepository();
            _employeeRepository = _imyInterface.employeeRepository();
            _questionRepository = _imyInterface.questionRepository();
            _loginRepository = _imyInterface.loginRepository();
            _deQuestionsRepository = _imyInterface.dEQuestionsRepository();
            _scheduleSupportModelRepository = _imyInterface.scheduleSupportModelRepository();
            _skillMatricesRepository = _imyInterface.skillMatricesRepository();
            _dESkillParametersRepository = _imyInterface.dESkillParametersRepository();
            _loginUserDetailRepository = _imyInterface.loginUserDetailRepository();
        }

        List<EmployeeModel> _employeeModels = new List<EmployeeModel>();
        List<DealerModel> _dealerModels = new List<DealerModel>();
        List<SkillMatrics> _SkillMatrics = new List<SkillMatrics>();
        List<DealerSkillParameters> _DealerSkillParameters = new List<DealerSkillParameters>();
        List<ScheduleSupportModel> support = new List<ScheduleSupportModel>();
        /// <summary>
        /// Each get returns a new Command. Connectivity is checked first; without a connection,
        /// only an alert is shown.
        /// </summary>
        public ICommand LoginCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (CrossConnectivity.Current.IsConnected)
                    {
                        validationCheck();
                        if (isValid == true)
                        {
                            Visible = true;
                            stkview = false;
                            LoginModel model = new LoginModel();

                            // Sends the entered credentials to the remote service; a null result
                            // means they were rejected.
                            Plugin.RestClient.RestClient<loggedInUser> loginTrainner = new Plugin.RestClient.RestClient<TestXamarinApp.Model.loggedInUser>();
                            loggedInUser trainner = await loginTrainner.CheckTrainerCredentials(Username, Password);

                            if (trainner != null)
                            {
                                loginUserId = trainner.Id;
                                model.userID = trainner.Id;
                                model.userName = trainner.UserName;
                                model.Password = trainner.Password;
                                model.FirstName = trainner.FirstName;
                                model.LastName = trainner.LastName;
                                model.DesignationIndic = trainner.Indic;
                                // Only users with Indic "T" are stored and let through; others get
                                // the form back with no alert, and the push subscription below
                                // still runs for them.
                                if (trainner.Indic == "T")
                                {
                                    // Saves the login locally before fetching details, so later
                                    // screens can read the user id from the login repository.
                                    await _loginRepository.Add(model);
                                    Plugin.RestClient.RestClient<LoginUserModel> logUserDetail = new Plugin.RestClient.RestClient<TestXamarinApp.Model.LoginUserModel>();
                                    LoginUserModel logUserDet = await logUserDetail.GetLoginUserDetails(trainner.Id);
                                    if (logUserDet != null)
                                    {
                                        // The designation comes from the credential check, not
                                        // from the detail response, and replaces whatever that
                                        // response held.
                                        logUserDet.Designation = trainner.Designation;
                                        await _loginUserDetailRepository.Add(logUserDet);
                                    }

                                    var navPage = new NavigationService();
                                    navPage.NavigateToSecondPage();

                                }
                                else
                                {
                                    Visible = false;
                                    stkview = true;
                                }
                                
                            }
                            else
                            {
                                Visible = false;
                                stkview = true;
                                await Application.Current.MainPage.DisplayAlert("Alert", "Invalid Crendentials.", "OK");
                                // Returning here skips the push subscription.
                                return;
                            }
                            // Subscribes with the user id, as text, as the push topic.
                            CrossFirebasePushNotification.Current.Subscribe(loginUserId.ToString());
                        }
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("OOPs something went wrong", "You might not have a working internet connection. Please check the network connection.", "Ok");
                    }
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
