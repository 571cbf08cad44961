/*
 * Fetches the notifications of the stored login from the web service and exposes them with two
 * visibility flags, one for a spinner and one for the list. The constructor resolves the login
 * store through the iMyInterface implementation that DependencyService returns, then starts the
 * load without waiting for it. The page therefore first sees the spinner on and the list off. When
 * the fetch ends, the list is set and the two flags flip.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Plugin.RestClient;
using TestXamarinApp.Interfaces;
using TestXamarinApp.Model;
using TestXamarinApp.Services;
using Xamarin.Forms;

namespace TestXamarinApp.ViewModels
{
    /// <summary>
    /// Loads the logged-in trainer's notifications from the web service; the spinner shows until
    /// they arrive.
    /// </summary>
    public class NotificationsViewModel : INotifyPropertyChanged
    {
        private ILoginRepository _loginRepository;
        private List<NotificationsModel> _notificationsList;
        /// <summary>
        /// Start state is spinner shown and list hidden, until getNotifications finishes.
        /// </summary>
        private bool _indicVisible = true;
        private bool _listVisible = false;
        public List<NotificationsModel> NotificationsList
        {
            get { return _notificationsList; }
            set
            {
                _notificationsList = value;
                OnPropertyChanged("NotificationsList");
            }
        }
        public bool IndicVisible
        {
            get { return _indicVisible; }
            set
            {
                _indicVisible = value;
                OnPropertyChanged("IndicVisible");
            }
        }
        public bool ListVisible
        {
            get { return _listVisible; }
            set
            {
                _listVisible = value;
                OnPropertyChanged("ListVisible");
            }
        }

        public NotificationsViewModel()
        {
            iMyInterface _imyInterface = DependencyService.Get<iMyInterface>();
            _loginRepository = _imyInterface.loginRepository();
            getNotifications();
        }

        /// <summary>
        /// Uses the userID of the first stored login, so at least one login row must exist. The
        /// flags change only after the list is assigned, so the list appears already filled.
        /// </summary>
        public async void getNotifications()
        {
            List<LoginModel> loginList = await _loginRepository.Get();
            RestClient<NotificationsModel> restClient = new RestClient<NotificationsModel>();
            NotificationsList = await restClient.GetNotificationsAsync(loginList[0].userID);
            IndicVisible = false;
            ListVisible = true;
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
        /// <summary>
        /// The setters pass their property name explicitly; CallerMemberName only supplies it when
        /// a caller leaves it out.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
