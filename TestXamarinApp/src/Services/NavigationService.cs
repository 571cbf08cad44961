/*
 * Drives page changes on whatever navigation page is current. Most navigations go through Show,
 * which pushes a new page. When a page of the same type is already in the stack, Show instead puts
 * the fresh page at that position and drops everything above it. Two choices branch on data: a
 * skill's name and category pick among the KPI and question pages, and a dealer parameter's id
 * picks among the monthly, comments and question pages.
 */
using System.Linq;
using TestXamarinApp.Interfaces;
using TestXamarinApp.Model;
using TestXamarinApp.Views;
using Xamarin.Forms;

namespace TestXamarinApp.Services
{
    /// <summary>
    /// Opens app pages on the main navigation page. A page whose kind is already open is opened
    /// anew in its place, so returning to it shows fresh data.
    /// </summary>
    public class NavigationService : INavigationService
    {
        /// <summary>
        /// Read on every use so it follows MainPage after NavigateToSecondPage replaces it.
        /// </summary>
        private INavigation Navigation => Application.Current.MainPage.Navigation;

        private void Show(Page page)
        {
            // Copied to a list because removing pages changes the live stack while it is walked.
            var stack = Navigation.NavigationStack.ToList();
            var open = stack.FindLastIndex(x => x.GetType() == page.GetType());
            if (open < 0)
            {
                Navigation.PushAsync(page);
                return;
            }
            // Example: with the stack Home, schedule, details, profile and a new details page,
            // open is 2; the insert gives Home, schedule, new, details, profile; GetRange(2, 1)
            // removes the old details; PopAsync pops profile, leaving Home, schedule, new.
            Navigation.InsertPageBefore(page, stack[open]);
            // The top page is left out of the range so PopAsync removes it and shows the new page
            // with a back transition; when the match is the top page, the range is empty and the
            // pop removes the old copy.
            foreach (var item in stack.GetRange(open, stack.Count - open - 1))
            {
                Navigation.RemovePage(item);
            }
            Navigation.PopAsync();
        }

        public void NavigateToSecondPage()
        {
            // Replaces the root, so the login page leaves the stack and back cannot return to it.
            Application.Current.MainPage = new NavigationPage(new HomePage() { Title = "Home" });
        }

        public void NavigatePage()
        {
            Navigation.PopAsync();
        }

        public void NavigateToUserProfile(string code, string name, long scheduleid)
        {
            Show(new userProfile(code, scheduleid) { Title = name });
        }

        public void NavigateToUserProfileWithBack(string code, string name, long scheduleid)
        {
            // Pushes without the same-type check, so an earlier profile page stays below this one.
            Navigation.PushAsync(new userProfile(code, scheduleid) { Title = name });
        }

        public void NavigateToAddNewStaff(int id)
        {
            Show(new addNewStaff(id) { Title = "Add Staff" });
        }

        public void NavigateToEvaluationQuestions(SkillMatrics skill)
        {
            Page page = new evaluationQuestions(skill);
            // Only the name KPI Ratings switches the page by Category; a category outside the four
            // cases keeps the question page.
            if (skill.Name == "KPI Ratings")
            {
                switch (skill.Category)
                {
                    case "S": page = new Views.KPIParameters(skill); break;
                    case "SA": page = new SA_MonthlyKPI(skill); break;
                    case "CRM": page = new CRM_MonthlyKPI(skill); break;
                    case "JC": page = new JC_MonthlyKPI(skill); break;
                }
            }
            page.Title = skill.Name;
            Show(page);
        }

        public void NavigateToSchedulePage()
        {
            Show(new schedulePage() { Title = "My Schedule" });
        }

        public void NavigateToDealerListPage(int Id, string Name, long ScheduleId)
        {
            Show(new DealerList(Id, ScheduleId) { Title = Name });
        }

        public void NavigateToStaffListPage(int Id, string Name)
        {
            NavigateToScheduleDetails(Id, Name);
        }

        public void NavigateToDealerProfilePage(DEModel dealer)
        {
            Show(new dealerProfile(dealer) { Title = dealer.DealerName });
        }

        public void NavigateToChartPage()
        {
            Show(new Chart() { Title = "Reports" });
        }

        public void NavigateToLoginProfilePage()
        {
            Show(new LoginUserProfile() { Title = "Profile" });
        }

        public void NavigateToLeavePage()
        {
            Show(new ApplyLeavePage() { Title = "Apply For Leave" });
        }

        public void NavigateToScheduleDetails(int id, string Name)
        {
            Show(new scheduleDetails(id, Name) { Title = Name });
        }

        public void NavigateToDealerEvaluationPage(DEModel dealer, DealerSkillParameters skill)
        {
            Page page;
            switch (skill.DealerParameterId)
            {
                case 6: page = new MonthlyKPIs(dealer, skill); break;
                case 7: page = new Comments(dealer, skill); break;
                default: page = new dealerEvaluationQuestion(dealer, skill); break;
            }
            page.Title = skill.Name;
            Show(page);
        }

        public void NavigateToNotificationListPage()
        {
            Show(new NotificationsListPage() { Title = "Notifications" });
        }

        public void NavigateToNotificationDetailPage(NotificationsModel notifications)
        {
            Show(new NotificationsDetailPage(notifications) { Title = "Notification" });
        }
    }
}
