/*
 * Tests of the home page actions and the smaller screens, each on a fresh AppSession after logging
 * in. They cover attendance sign-in and sign-out with GPS positions, notifications from the back
 * end, the profile with its counts and picture, the back end's leave page, the skill charts, the
 * mela record kept through the Employees endpoints, and a few pages opened directly with "open".
 * Each check reads the device's screen text, the local repositories through DependencyService, or
 * the back end's Store.
 */
using System;
using System.IO;
using System.Linq;
using SkiaSharp;
using Xamarin.Forms;
using Xunit;

namespace TestXamarinApp.Tests
{
    public class HomeAndOtherScreensTests
    {
        [Fact]
        public void SignInAndSignOutStoreOneAttendanceWithTimesAndPositions()
        {
            using var app = new AppSession();
            app.LogIn();
            // "gps" sets the device position before the tap, so the sign-in records these
            // coordinates.
            app.Do("gps 12.9716 77.5946", "tap Sign In");
            Assert.Contains("label lbl_signin: Sign In", app.Device.Screen);
            app.Do("gps 12.98 77.60", "tap Sign Out");
            Assert.Contains("label lbl_signout: Sign Out", app.Device.Screen);
            var record = DependencyService.Get<iMyInterface>().trainerAttendanceModelRepository().Get().Result.Single();
            // 1 is the Id of the logged-in trainer.
            Assert.Equal(1, record.TrainnerId);
            Assert.Equal(("12.9716", "77.5946"), (record.SignInLatitude, record.SignInLongitude));
            // The typed "77.60" comes back as "77.6", so the position is stored from a number
            // rather than from the text that was typed.
            Assert.Equal(("12.98", "77.6"), (record.SignOutLatitude, record.SignOutLongitude));
            Assert.NotNull(record.SignInDate);
            Assert.NotNull(record.SignOutDate);
        }

        [Fact]
        public void SignOutCompletesOnlyTheLatestOpenSignIn()
        {
            using var app = new AppSession();
            app.LogIn();
            var repository = DependencyService.Get<iMyInterface>().trainerAttendanceModelRepository();
            app.Do("tap Sign Out");
            // Signing out with no open sign-in stores no record.
            Assert.Empty(repository.Get().Result);
            // Two sign-ins leave two open records, and the one sign-out follows them.
            app.Do("gps 1 1", "tap Sign In", "gps 2 2", "tap Sign In", "gps 3 3", "tap Sign Out");
            var records = repository.Get().Result;
            Assert.Equal(2, records.Count);
            Assert.Null(records.Single(r => r.SignInLatitude == "1").SignOutDate);
            // Only the later sign-in (latitude 2) gets the sign-out position; the earlier one
            // stays open.
            Assert.Equal("3", records.Single(r => r.SignInLatitude == "2").SignOutLatitude);
        }

        [Fact]
        public void NotificationsListOneOpensItsAttachmentAndOfflineIsRefused()
        {
            using var app = new AppSession();
            app.LogIn();
            // When offline, opening Notifications gives the connection alert instead of the list.
            Assert.Contains("ALERT: OOPs something went wrong: You might not have a working internet connection.", app.Do("offline", "tap Notifications"));
            app.Do("online", "tap Notifications");
            // The back end returns only this trainer's notifications, and they are listed as title
            // and date.
            Assert.Contains("1. Training calendar for January | 01-12-2026", app.Device.Screen);
            Assert.Contains("2. New evaluation checklist | 05-12-2026", app.Device.Screen);
            Assert.Contains("3. Submit pending evaluations | 10-12-2026", app.Device.Screen);
            app.Do("pick list_Notifications 2");
            Assert.StartsWith("=== NotificationsDetailPage", app.Device.Screen);
            Assert.Contains("label lbl_Title: New evaluation checklist", app.Device.Screen);
            Assert.Contains("label lbl_Date: 05-12-2026", app.Device.Screen);
            Assert.Contains("label lbl_Message: The sales evaluation checklist has two new questions", app.Device.Screen);
            Assert.Contains("label lbl_AttachedItem: checklist.pdf", app.Device.Screen);
            // The attachment opens in the browser as the uploads base, then "Uploads/", then the
            // file name.
            Assert.Contains("BROWSER: http://uploads.example/Uploads/checklist.pdf", app.Do("tap lbl_AttachedItem"));
        }

        [Fact]
        public void ProfileShowsTheTrainerAndTheCountsAndTakesANewPicture()
        {
            using var app = new AppSession();
            app.LogIn();
            app.Do("tap Profile");
            Assert.StartsWith("=== LoginUserProfile", app.Device.Screen);
            Assert.Contains("label lbl_name: Asha Rao", app.Device.Screen);
            Assert.Contains("label lbl_emailValue: asha.rao@example.com", app.Device.Screen);
            Assert.Contains("label lbl_phoneValue: 9000000101", app.Device.Screen);
            Assert.Contains("label lbl_scheduleCount: 6", app.Device.Screen);
            Assert.Contains("label lbl_completeCount: 0", app.Device.Screen);
            // The counts come from Store.Calculated. With no schedule evaluated in a fresh
            // session, completed is 0 and pending is 6 - 0 = 6.
            Assert.Contains("label lbl_pendingCount: 6", app.Device.Screen);
            app.Do("tap CircleImage");
            Assert.Contains("button btn_cancelImageOptions: Cancel", app.Device.Screen);
            app.Do("tap Cancel");
            Assert.DoesNotContain("btn_cancelImageOptions", app.Device.Screen);
            var path = Path.Combine(app.Home, "photo.png");
            // Writes a 40 by 30 PNG into the session's home folder. The "photo" command makes the
            // device return this file as the camera picture.
            using (var bitmap = new SKBitmap(40, 30))
                File.WriteAllBytes(path, SKImage.FromBitmap(bitmap).Encode().ToArray());
            app.Do("tap CircleImage", $"photo {path}", "tap stk_camera");
            Assert.Contains("image: StreamImageSource", app.Device.Screen);
            var picture = DependencyService.Get<iMyInterface>().loginUserDetailRepository().Get().Result.Single().ProfilePic;
            // The stored picture has been scaled from a width of 40 to a width of 200.
            Assert.Equal(200, SKBitmap.Decode(picture).Width);
        }

        [Fact]
        public void ApplyForLeaveShowsTheBackEndsLeavePageAndHomeReturns()
        {
            using var app = new AppSession();
            app.LogIn();
            app.Do("tap Profile", "tap Apply For Leave");
            Assert.StartsWith("=== ApplyLeavePage", app.Device.Screen);
            // The page loads the back end's "Leave/{trainerId}" route for trainer 1, under the
            // same API base the app uses.
            Assert.Contains("web Browser: " + Environment.GetEnvironmentVariable("TESTXAMARINAPP_API") + "Leave/1", app.Device.Screen);
            app.Do("tap Home");
            Assert.StartsWith("=== HomePage", app.Device.Screen);
        }

        [Fact]
        public void ChartShowsTheSixSkillsMonthlyAveragesAndATapGoesHome()
        {
            using var app = new AppSession();
            app.LogIn();
            app.Do("open Chart");
            // Each value is Store.Chart's average of that skill's scores for a month, rounded to
            // one decimal and named by the month's short name.
            Assert.Contains("chart BarChart1: Sep=60, Oct=60, Nov=76.7", app.Device.Screen);
            Assert.Contains("chart BarChart3: Sep=70, Oct=65, Nov=80", app.Device.Screen);
            // Each chart comes directly after its title label, one line below it.
            Assert.Contains("label lbl_title6: Closing" + Environment.NewLine + "chart BarChart6: Sep=50, Oct=50, Nov=60", app.Device.Screen);
            app.Do("tap BarChart6");
            Assert.StartsWith("=== HomePage", app.Device.Screen);
        }

        [Fact]
        public void NewMelaPostsUpdatesAndDeletesTheRecordOnTheBackEnd()
        {
            using var app = new AppSession();
            app.LogIn();
            app.Do("open NewMela", "set Name Mela One", "set Description First mela", "tap Post Mela");
            // The back end gives the posted record the next id. The Name field arrives as
            // FirstName and the Description field as LastName.
            var (id, posted) = app.Store.Employees.Single();
            Assert.Equal(("Mela One", "First mela"), (posted.FirstName, posted.LastName));
            app.Do("set Description moved", "tap Update Mela");
            // The update is a PUT to the same id, so the stored record is replaced in place.
            Assert.Equal("moved", app.Store.Employees[id].LastName);
            app.Do("tap Delete Mela");
            Assert.Empty(app.Store.Employees);
        }

        [Fact]
        public void UserAlertButtonShowsTheAlert()
        {
            using var app = new AppSession();
            app.LogIn();
            Assert.Contains("ALERT: title: body", app.Do("open User", "tap Alert"));
        }

        [Fact]
        public void Page1AndEvaluationParametersShowAndSubmitStartsTheIndicator()
        {
            using var app = new AppSession();
            app.LogIn();
            app.Do("open Page1");
            Assert.Contains("label lbl_mySchedule: MySchedule", app.Device.Screen);
            app.Do("open evaluationParameters");
            Assert.Contains("button btn_submit: Submit Evaluation", app.Device.Screen);
            // Finds the indicator by name on the top page of the main page's navigation stack, so
            // the check sees the live control.
            var activity = (ActivityIndicator)Application.Current.MainPage.Navigation.NavigationStack.Last().FindByName("activity");
            Assert.False(activity.IsRunning);
            app.Do("tap Submit Evaluation");
            // Tapping Submit Evaluation sets the indicator running.
            Assert.True(activity.IsRunning);
        }
    }
}
