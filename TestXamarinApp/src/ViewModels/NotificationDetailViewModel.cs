/*
 * Copies the fields of one notification into plain properties for the detail page and offers a
 * command back to the home page. The values are read once in the constructor and no change notice
 * is raised, so later edits to the model do not appear.
 */
using TestXamarinApp.Model;
using TestXamarinApp.Services;
using Xamarin.Forms;

namespace TestXamarinApp.ViewModels
{
    /// <summary>
    /// One notification as the detail page shows it.
    /// </summary>
    public class NotificationDetailViewModel
    {
        public string Title { get; set; }
        public string Date { get; set; }
        public string Message { get; set; }
        public string AttachedItem { get; set; }

        public NotificationDetailViewModel(NotificationsModel notifications)
        {
            Title = notifications.Title;
            Date = notifications.Date;
            Message = notifications.Message;
            AttachedItem = notifications.AttachedItem;
        }

        public Command HomeCommand
        {
            get
            {
                // Each read of HomeCommand builds a new command with a fresh NavigationService.
                return new Command(() =>
                {
                    NavigationService nav = new NavigationService();
                    nav.NavigateToSecondPage();
                });
            }
        }
    }
}
