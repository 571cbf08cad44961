/*
 * Drives the app end to end. Each test opens its own AppSession, scripts commands such as taps,
 * picks and going offline, and checks the alerts those commands print and the text of the current
 * screen. Several tests also read the repositories resolved through DependencyService to see what
 * a login or a schedule sync stored. Do runs one or more commands in order and returns what they
 * printed.
 */
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace TestXamarinApp.Tests
{
    public class LoginAndScheduleTests
    {
        [Fact]
        public void TrainerLogsInStoresTheLoginAndSeesHome()
        {
            // LogIn with no arguments signs in as AppSession.Trainer, as the stored userName check
            // below shows. The text it returns holds the push line printed during login.
            using var app = new AppSession();
            var printed = app.LogIn();
            Assert.Contains("PUSH: 1", printed);
            Assert.StartsWith("=== HomePage", app.Device.Screen);
            Assert.Contains("label lbl_welcome: Welcome", app.Device.Screen);
            Assert.Contains("label lbl_name: Asha Rao", app.Device.Screen);
            // Single also proves that exactly one login row and one user-detail row were stored,
            // neither none nor duplicates.
            var store = DependencyService.Get<iMyInterface>();
            Assert.Equal(AppSession.Trainer, store.loginRepository().Get().Result.Single().userName);
            Assert.Equal("asha.rao@example.com", store.loginUserDetailRepository().Get().Result.Single().Email);
        }

        [Fact]
        public void LoginRefusesBadInputWrongPasswordAndNoNetwork()
        {
            using var app = new AppSession();
            // Each refusal leaves the login page up, so the next LogIn runs on the same form.
            // Going offline makes even the default credentials fail, with the connection alert.
            Assert.Contains("ALERT: Alert: UserName and Password can't be empty.", app.Do("tap btn_login"));
            Assert.Contains("ALERT: Alert: Please enter valid UserName.", app.LogIn("trainer", "x"));
            Assert.Contains("ALERT: Alert: Invalid Crendentials.", app.LogIn(AppSession.Trainer, "wrong"));
            app.Do("offline");
            Assert.Contains("ALERT: OOPs something went wrong: You might not have a working internet connection.", app.LogIn());
            Assert.StartsWith("=== LoginPage", app.Device.Screen);
        }

        [Fact]
        public void NonTrainerGetsTheFormBackAndLeavesNoLoginBehind()
        {
            using var app = new AppSession();
            // A non-trainer account gets the login form back. The trainer login right after it
            // still reaches a synced schedule, so nothing from the refused login gets in its way.
            app.LogIn("meera.das@example.com", "manage789");
            Assert.Contains("button btn_login: Login", app.Device.Screen);
            app.LogIn();
            Assert.Contains("2. Northgate Motors 07-12-2026", app.Do("tap My Schedule"));
        }

        [Fact]
        public void ReportsTileIsRefused()
        {
            using var app = new AppSession();
            app.LogIn();
            Assert.Contains("ALERT: Alert: Unauthorized Access.", app.Do("tap Reports"));
        }

        [Fact]
        public void MyScheduleSyncsTheTrainersVisits()
        {
            using var app = new AppSession();
            app.LogIn();
            app.Do("tap My Schedule");
            Assert.StartsWith("=== schedulePage", app.Device.Screen);
            Assert.Contains("1. Sunrise Cars 25-11-2026", app.Device.Screen);
            Assert.Contains("2. Northgate Motors 07-12-2026", app.Device.Screen);
            Assert.Contains("6. Lakeside Autos 11-01-2027", app.Device.Screen);
            // The sync is checked in the store as well as on screen: 20 staff rows and 6 × 7 = 42
            // skill-parameter rows.
            var store = DependencyService.Get<iMyInterface>();
            Assert.Equal(20, store.employeeRepository().Get().Result.Count);
            Assert.Equal(6 * 7, store.dESkillParametersRepository().Get().Result.Count);
        }

        [Fact]
        public void OfflineScheduleShowsWhatIsStored()
        {
            using var app = new AppSession();
            app.LogIn();
            // The schedule is synced online, and the session goes home before going offline. The
            // reopened list can then only come from what the first opening stored.
            app.Do("tap My Schedule", "tap homebtn", "offline");
            app.Device.Execute("tap My Schedule");
            Assert.Contains("2. Northgate Motors 07-12-2026", app.Device.Screen);
        }

        [Fact]
        public void TrainerWithoutSchedulesIsTold()
        {
            using var app = new AppSession();
            app.LogIn("vikram.sen@example.com", "train456");
            Assert.Contains("ALERT: Alert: No Schedule Found.", app.Do("tap My Schedule"));
        }

        [Fact]
        public void DealerEvaluationTileShowsTheSameCalendar()
        {
            using var app = new AppSession();
            app.LogIn();
            app.Do("tap Dealer Evaluation");
            Assert.StartsWith("=== DealerSchedule \"My Schedule\"", app.Device.Screen);
            Assert.Contains("4. Northgate Motors 21-12-2026", app.Device.Screen);
        }

        [Fact]
        public void ResyncDropsStaffTheBackEndNoLongerHasAndKeepsLocalStaffAndProgress()
        {
            using var app = new AppSession();
            app.LogIn();
            // Builds local progress on the second visit: one staff member added on the device, and
            // the first skill of member 1 saved as evaluated.
            app.Do("tap My Schedule", "pick schedulePageView 2", "tap addUser", "set txt_employeeName Sunil Verma", "tap btn_saveButton",
                "pick employeeList 1", "pick lst_evalParameters 1", "tap btn_save", "tap homebtn");
            // Adding a code to RemovedStaff makes the back end leave that member out of the next
            // sync.
            app.Store.RemovedStaff.Add("E1004");
            // The resync drops only the member the back end removed. The locally added member, a
            // synced member and member 1's saved skill all survive it.
            app.Do("tap My Schedule", "pick schedulePageView 2");
            Assert.DoesNotContain("Kiran Joshi", app.Device.Screen);
            Assert.Contains("Sunil Verma", app.Device.Screen);
            Assert.Contains("Priya Nair", app.Device.Screen);
            Assert.Contains("1. check_true.png | Greetings", app.Do("pick employeeList 1"));
        }
    }
}
