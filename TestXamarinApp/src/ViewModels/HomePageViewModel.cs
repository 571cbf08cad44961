/*
 * Reads the first stored login row to show the trainer's name and to stamp attendance records with
 * the trainer's id. Sign in asks the geolocator for the current position and adds a new record
 * with the time and coordinates. Sign out finds the trainer's last record with no sign-out time
 * and fills in its sign-out fields. Both methods return tasks so callers can await them, and sign
 * out finds a record only after a sign in has stored one that is still open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using TestXamarinApp.Interfaces;
using TestXamarinApp.Model;
using Xamarin.Forms;

namespace TestXamarinApp.ViewModels
{
    /// <summary>
    /// Shows the logged-in trainer's name and records the trainer's sign in and sign out with the
    /// position at each.
    /// </summary>
    public class HomePageViewModel : INotifyPropertyChanged
    {
        private ILoginRepository _loginRepository;
        private ITrainerAttendanceModelRepository _trainerAttendanceModelRepository;
        private string _loginUserName;
        public string LoginUserName
        {
            get { return _loginUserName; }
            set
            {
                _loginUserName = value;
                OnPropertyChanged("LoginUserName");
            }
        }

        public HomePageViewModel()
        {
            iMyInterface _imyInterface = DependencyService.Get<iMyInterface>();
            _loginRepository = _imyInterface.loginRepository();
            _trainerAttendanceModelRepository = _imyInterface.trainerAttendanceModelRepository();
            getLoginUser();
        }

        public async void getLoginUser()
        {
            List<LoginModel> loginList = await _loginRepository.Get();
            // Joins first and last name with a space; needs at least one login row, since indexing
            // an empty list throws.
            LoginUserName = loginList[0].FirstName + " " + loginList[0].LastName;
        }

        public async Task AddSignInDetails()
        {
            List<LoginModel> loginList = await _loginRepository.Get();
            Position position = await CrossGeolocator.Current.GetPositionAsync();
            // One timestamp, day-month-year with 24-hour time, fills both SignInDate and
            // CreatedOn, so the two always match.
            string now = DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss");
            // The position?. accesses leave the coordinate strings null when no position comes
            // back.
            await _trainerAttendanceModelRepository.Add(new TrainerAttendanceModel()
            {
                TrainnerId = loginList[0].userID,
                SignInDate = now,
                SignInLatitude = position?.Latitude.ToString(),
                SignInLongitude = position?.Longitude.ToString(),
                CreatedOn = now
            });
        }

        /// <summary>
        /// Completes the trainer's latest record that has no sign out yet; without one, nothing is
        /// stored.
        /// </summary>
        public async Task AddSignOutDetails()
        {
            List<LoginModel> loginList = await _loginRepository.Get();
            // The position is fetched before the record lookup, so it is requested even when no
            // open record exists.
            Position position = await CrossGeolocator.Current.GetPositionAsync();
            List<TrainerAttendanceModel> attendanceList = await _trainerAttendanceModelRepository.Get();
            // A null SignOutDate marks a record as still open; LastOrDefault takes the last such
            // record in the order the repository returns them.
            TrainerAttendanceModel attendance = attendanceList.LastOrDefault(x => x.TrainnerId == loginList[0].userID && x.SignOutDate == null);
            if (attendance != null)
            {
                attendance.SignOutDate = DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss");
                attendance.SignOutLatitude = position?.Latitude.ToString();
                attendance.SignOutLongitude = position?.Longitude.ToString();
                await _trainerAttendanceModelRepository.Update(attendance);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
