/*
 * Loads the signed-in trainer's data for the profile and leave pages and lets the trainer replace
 * the profile picture. The constructor resolves both local stores through iMyInterface and starts
 * getData without waiting for it. getData sets the leave page address first, then the stored
 * contact details and picture, then the schedule counts from the web service, switching a spinner
 * off and content on after each part. The photo commands hide the grid behind an option panel.
 * setProfilePic shows the chosen picture, writes it to loginUser, the record getData found, and
 * brings the grid back.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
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
    /// Backs the trainer's profile page and the leave page: contact details and picture from the
    /// local store, schedule counts and the leave page address from the web service.
    /// </summary>
    public class ProfileViewModel : INotifyPropertyChanged
    {
        private iMyInterface _imyInterface;
        private ILoginRepository _loginRepository;
        private ILoginUserDetailRepository _loginUserDetailRepository;
        /// <summary>
        /// This is the stored record for the trainer, found by getData. It stays null until then,
        /// or when no record matches; in that case a new picture is shown but not saved.
        /// </summary>
        private LoginUserModel loginUser;
        private string _name, _email, _phoneNumber, _leavePageURL;
        private long _total, _complete, _pending;
        private ImageSource _newProfilePic;
        private bool _imageOptionVisible = false;
        /// <summary>
        /// IndicVisible and GridVisible pair up for the details grid, and IndicVisible1 and
        /// WebVisible for the leave page. Each spinner starts on and its content starts off.
        /// </summary>
        private bool _indicVisible = true;
        private bool _gridVisible = false;
        private bool _webVisible = false;
        private bool _indicVisible1 = true;

        public string Name
        {
            get { return _name; }
            set { _name = value; OnPropertyChanged("Name"); }
        }
        public string Email
        {
            get { return _email; }
            set { _email = value; OnPropertyChanged("Email"); }
        }
        public string PhoneNumber
        {
            get { return _phoneNumber; }
            set { _phoneNumber = value; OnPropertyChanged("PhoneNumber"); }
        }
        public long Total
        {
            get { return _total; }
            set { _total = value; OnPropertyChanged("Total"); }
        }
        public long Complete
        {
            get { return _complete; }
            set { _complete = value; OnPropertyChanged("Complete"); }
        }
        public long Pending
        {
            get { return _pending; }
            set { _pending = value; OnPropertyChanged("Pending"); }
        }
        public ImageSource newProfilePic
        {
            get { return _newProfilePic; }
            set { _newProfilePic = value; OnPropertyChanged("newProfilePic"); }
        }
        public bool ImageOptionVisible
        {
            get { return _imageOptionVisible; }
            set { _imageOptionVisible = value; OnPropertyChanged("ImageOptionVisible"); }
        }
        public bool IndicVisible
        {
            get { return _indicVisible; }
            set { _indicVisible = value; OnPropertyChanged("IndicVisible"); }
        }
        public bool GridVisible
        {
            get { return _gridVisible; }
            set { _gridVisible = value; OnPropertyChanged("GridVisible"); }
        }
        public string leavePageURL
        {
            get { return _leavePageURL; }
            set { _leavePageURL = value; OnPropertyChanged("leavePageURL"); }
        }
        public bool WebVisible
        {
            get { return _webVisible; }
            set { _webVisible = value; OnPropertyChanged("WebVisible"); }
        }
        public bool IndicVisible1
        {
            get { return _indicVisible1; }
            set { _indicVisible1 = value; OnPropertyChanged("IndicVisible1"); }
        }

        public ProfileViewModel()
        {
            _imyInterface = DependencyService.Get<iMyInterface>();
            _loginRepository = _imyInterface.loginRepository();
            _loginUserDetailRepository = _imyInterface.loginUserDetailRepository();
            getData();
        }

        public async void getData()
        {
            // Expects at least one stored login; the first one's userID serves as the trainer id
            // for every lookup below.
            List<LoginModel> loginList = await _loginRepository.Get();
            long trainerId = loginList[0].userID;
            leavePageURL = RestClient<LoginModel>.LeavePageUrl(trainerId);
            // The leave page is shown as soon as its address is built, before the slower local and
            // web reads.
            IndicVisible1 = false;
            WebVisible = true;

            List<LoginUserModel> loginUserList = await _loginUserDetailRepository.Get();
            // Find returns null when no stored user has this id, which leaves the name, email,
            // phone and picture unset.
            loginUser = loginUserList.Find(x => x.UserId == trainerId);
            if (loginUser != null)
            {
                Name = loginUser.Name;
                Email = loginUser.Email;
                PhoneNumber = loginUser.PhoneNumber;
                if (loginUser.ProfilePic != null)
                {
                    showProfilePic(loginUser.ProfilePic);
                }
            }

            RestClient<calculatedSchedule> restClient = new RestClient<calculatedSchedule>();
            // When the web call returns null, Total, Complete and Pending keep their earlier
            // values, which are 0 on a fresh view model.
            calculatedSchedule schedule = await restClient.GetCalculatedSchedule(trainerId);
            if (schedule != null)
            {
                Total = schedule.TotalSchedules;
                Complete = schedule.SchedulesCompleted;
                Pending = schedule.SchedulesPending;
            }
            // The grid spinner stops only after all three parts have run, so the grid appears once
            // the counts are in.
            IndicVisible = false;
            GridVisible = true;
        }

        /// <summary>
        /// The lambda keeps the byte array and opens a new MemoryStream over it each time the image
        /// source asks for a stream.
        /// </summary>
        private void showProfilePic(byte[] image)
        {
            newProfilePic = ImageSource.FromStream(() => new MemoryStream(image));
        }

        /// <summary>
        /// Scales the taken or picked photo, shows it and keeps it on the stored user; a cancelled
        /// photo leaves the picture as it was.
        /// </summary>
        public async void setProfilePic(MediaFile file)
        {
            if (file != null)
            {
                // The file is read into bytes and scaled by the platform code with 200 and 200 as
                // the size arguments. The scaled bytes are both shown and stored, so the saved
                // picture matches what is on screen.
                byte[] image = _imyInterface.ResizeImage(_imyInterface.ToByteArray(file.Path), 200, 200);
                showProfilePic(image);
                if (loginUser != null)
                {
                    loginUser.ProfilePic = image;
                    await _loginUserDetailRepository.Update(loginUser);
                }
            }
            // These lines also run after a cancelled pick, so the option panel always closes and
            // the grid returns.
            ImageOptionVisible = false;
            GridVisible = true;
        }

        public Command updateProfilePic
        {
            get
            {
                // Hides the grid while the camera-or-gallery choice is shown; hideImageCommand or
                // setProfilePic swaps the two back.
                return new Command(() =>
                {
                    GridVisible = false;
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
                    GridVisible = true;
                });
            }
        }

        public Command cameraCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // Initialize is awaited before the take call. The photo goes to the Profile
                    // directory as profile.jpg, and the null result of a cancelled capture also
                    // reaches setProfilePic.
                    await CrossMedia.Current.Initialize();
                    setProfilePic(await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions() { Directory = "Profile", Name = "profile.jpg" }));
                });
            }
        }

        public Command galleryCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await CrossMedia.Current.Initialize();
                    setProfilePic(await CrossMedia.Current.PickPhotoAsync());
                });
            }
        }

        public Command RedirectCommand
        {
            get
            {
                // Each read of a command property builds a new Command with a fresh
                // NavigationService.
                return new Command(() =>
                {
                    NavigationService nav = new NavigationService();
                    nav.NavigateToLeavePage();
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
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
