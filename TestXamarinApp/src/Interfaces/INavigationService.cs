/*
 * Declares the app's page-to-page navigation calls. Each method opens one page and passes what
 * that page needs, such as an id and name, a schedule id, or a model object.
 */
using TestXamarinApp.Model;

namespace TestXamarinApp.Interfaces
{
    public interface INavigationService
    {
        void NavigateToSecondPage();
        void NavigatePage();
        void NavigateToUserProfile(string code,string name, long scheduleid);
        /// <summary>
        /// Has the same parameters as NavigateToUserProfile and differs from it only in name.
        /// </summary>
        void NavigateToUserProfileWithBack(string code, string name, long scheduleid);
        void NavigateToAddNewStaff(int id);
        void NavigateToEvaluationQuestions(SkillMatrics skill);
        void NavigateToSchedulePage();
        void NavigateToDealerListPage(int Id, string Name, long ScheduleId);
        void NavigateToStaffListPage(int Id, string Name);
        void NavigateToDealerProfilePage(DEModel dealer);
        void NavigateToChartPage();
        void NavigateToLoginProfilePage();
        void NavigateToLeavePage();
        void NavigateToScheduleDetails(int id, string Name);
        /// <summary>
        /// Passes two models, the dealer and the chosen skill parameters, to the evaluation page.
        /// </summary>
        void NavigateToDealerEvaluationPage(DEModel dealer, DealerSkillParameters skill);
        void NavigateToNotificationListPage();
        void NavigateToNotificationDetailPage(NotificationsModel notifications);
    }
}
