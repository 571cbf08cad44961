/*
 * Walks through the staff side of a visit: opening a visit's staff list, adding and removing
 * staff, evaluating skills and filling the KPI forms, setting a profile photo, and submitting.
 * Saved and Member open a fresh DrabetixContext on the database file, so assertions see what
 * reached disk. Change edits a row through the app's own employee repository, which mimics a
 * change made behind the screen. "pick schedulePageView 2" opens the visit with ScheduleId 101 and
 * dealer 1, as the stored-row checks show, and most tests work on that visit.
 */
using System;
using System.IO;
using System.Linq;
using SkiaSharp;
using TestXamarinApp.Model;
using Xamarin.Forms;
using Xunit;

namespace TestXamarinApp.Tests
{
    public class StaffVisitTests
    {
        // What is in the database file, read past the app's own (caching) context.
        static SqlLiteApp.Standard.DrabetixContext Saved() => new(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "DrabetixDB.db"));

        /// <summary>
        /// Single throws if the member was removed or is stored twice for schedule 101, so a
        /// removed member cannot be read through this helper.
        /// </summary>
        static EmployeeModel Member(string code) => Saved().employeeModels.Single(e => e.EmployeeCode == code && e.ScheduleId == 101);

        /// <summary>
        /// The member is read and written through the repository, and Update is waited on so the
        /// write is finished before the next scripted command. The screen shows the change only
        /// after a refresh such as "tap employeeList".
        /// </summary>
        static void Change(string code, Action<EmployeeModel> change)
        {
            var repository = DependencyService.Get<iMyInterface>().employeeRepository();
            var member = repository.Get().Result.Single(e => e.EmployeeCode == code && e.ScheduleId == 101);
            change(member);
            repository.Update(member).Wait();
        }

        [Fact]
        public void OpeningAVisitListsItsStaffRefreshesAndGoesHome()
        {
            using var app = new AppSession();
            app.LogIn();
            // Each staff row reads number, status icon, name and designation. minus.png marks a
            // member not yet done and check_true.png a member whose evaluationDone is "Y". The
            // absence of "5. " proves that the visit lists exactly four members.
            app.Do("tap My Schedule", "pick schedulePageView 2");
            Assert.StartsWith("=== scheduleDetails \"Northgate Motors\"", app.Device.Screen);
            Assert.Contains("1. minus.png | Ravi Kumar | Sales Consultant | Remove", app.Device.Screen);
            Assert.Contains("4. minus.png | Kiran Joshi | Job Controller", app.Device.Screen);
            Assert.DoesNotContain("5. ", app.Device.Screen);
            // The change made behind the screen appears only after the list is refreshed by
            // tapping it.
            Change("E1002", e => e.evaluationDone = "Y");
            Assert.Contains("2. check_true.png | Priya Nair", app.Do("tap employeeList"));
            app.Do("tap homebtn");
            Assert.StartsWith("=== HomePage", app.Device.Screen);
        }

        [Fact]
        public void AddedStaffIsStoredForTheVisitAndListed()
        {
            using var app = new AppSession();
            app.LogIn();
            // One byte is enough, because only the picked path is shown and stored, never decoded.
            var photo = Path.Combine(app.Home, "a.jpg");
            File.WriteAllBytes(photo, new byte[] { 1 });
            // "photo <path>" sets what the picker will return, and "tap uploadImg" then "tap
            // stk_gallery" picks it from the gallery. The dealer name and city on the form come
            // from the visit and are not typed in.
            app.Do("tap My Schedule", "pick schedulePageView 2", "tap addUser", $"photo {photo}", "tap uploadImg", "tap stk_gallery");
            Assert.Contains("entry txt_dealerName: Northgate Motors", app.Device.Screen);
            Assert.Contains("entry txt_dealerCity: Riverton", app.Device.Screen);
            Assert.Contains($"image uploadImg: {photo}", app.Device.Screen);
            app.Do("set txt_employeeName Sunil Verma", "set txt_mobileNumber 9811111111", "set pick_designation Service Advisor", "set txt_glmsId G9001",
                "set date_joiningDate 05-03-2024", "set txt_emailId sunil.verma@example.com", "tap btn_saveButton");
            Assert.Contains("5. minus.png | Sunil Verma | Service Advisor", app.Device.Screen);
            // employeeLocal "L" marks the member as added on the device. The photo is stored as
            // its file path, and the joining date as the text entered.
            var e = Saved().employeeModels.Single(e => e.EmployeeName == "Sunil Verma");
            Assert.Equal(("L", 1L, 101L, "05-03-2024", "G9001", "9811111111", "sunil.verma@example.com", photo),
                (e.employeeLocal, e.DealerId, e.ScheduleId, e.JoiningDate, e.GLMSId, e.Mobile, e.Email, e.Photo));
        }

        [Fact]
        public void RemovingStaffSendsTheLastWorkingDay()
        {
            using var app = new AppSession();
            app.LogIn();
            // Console output is captured here because the removal request can only be seen in the
            // printed log.
            var console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            // "tap btn_remove 4" targets the fourth row and first opens the last-date popup. Going
            // back closes the popup without sending anything, so RemovedStaff stays empty.
            app.Do("tap My Schedule", "pick schedulePageView 2", "tap btn_remove 4");
            Assert.Contains("--- popup popupLastDate", app.Device.Screen);
            Assert.DoesNotContain("--- popup", app.Do("back"));
            Assert.Empty(app.Store.RemovedStaff);
            // Only the SAVE after a date is set sends the removal. The member then disappears from
            // the screen and from the database file.
            app.Do("tap btn_remove 4", "set date 31-12-2026", "tap SAVE");
            Console.SetOut(console);
            Assert.DoesNotContain("Kiran Joshi", app.Device.Screen);
            Assert.Contains("STAFF REMOVED E1004 of dealer 1, last working day 31-12-2026", log.ToString());
            Assert.DoesNotContain(Saved().employeeModels, e => e.EmployeeCode == "E1004");
        }

        [Fact]
        public void EvaluatingStoresAnswersAndKpiFiguresAndMarksTheSkillsDone()
        {
            using var app = new AppSession();
            app.LogIn();
            // Picking a member opens a profile page. The previous-evaluation chart lists the skill
            // scores in name order.
            app.Do("tap My Schedule", "pick schedulePageView 2", "pick employeeList 1");
            foreach (var line in new[] { "lbl_name: Ravi Kumar", "lbl_designation: Sales Consultant", "lbl_employer: Northgate Motors", "lbl_city: Riverton",
                "lbl_date: 15-06-2021", "chrt_prevEvaluation: Closing=70, Consultation=70, Demo=90, Greeting=80, Objection Handling=60, Test Drive=100" })
                Assert.Contains(line, app.Device.Screen);
            // The greetings skill has three questions. Answers 1 and 3 are switched on, so the
            // stored rows ordered by QuestionId read true, false, true, and reopening the skill
            // shows the same on/off states.
            app.Do("pick lst_evalParameters 1", "set answer 1 on", "set answer 3 on", "tap btn_save");
            Assert.Contains("1. check_true.png | Greetings", app.Device.Screen);
            Assert.Equal(new[] { true, false, true }, Saved().answersModel.Where(a => a.EmployeeCode == "E1001" && a.ScheduleId == 101).OrderBy(a => a.QuestionId).Select(a => a.Answer));
            var reopened = app.Do("pick lst_evalParameters 1");
            Assert.Contains("arrival | on", reopened);
            Assert.Contains("offers a seat | off", reopened);
            Assert.Contains("refreshments | on", reopened);
            // Item 7 is the KPI form for this member. It refuses to save until a training status
            // is chosen.
            Assert.Contains("ALERT: Alert: Please select training status.", app.Do("back", "pick lst_evalParameters 7", "tap btn_save"));
            app.Do("set txt_totalEnquiries 40", "set txt_totalBookings 12", "set txt_totalDelivires 10", "set pic_traningStatus On Going", "tap btn_save");
            Assert.Contains("7. check_true.png | KPI Ratings", app.Device.Screen);
            var k = Saved().KPIParametersModel.Single();
            Assert.Equal(("E1001", 101, 40, 12, 10, "On Going"), (k.EmployeeCode, k.ScheduleId, k.NumberOfEnquiry, k.NumberOfBookings, k.NumberOfDelivires, k.TrainingStatus));
            // Opening the same member's KPI form from visit 4 shows 0, not the 40 saved under
            // visit 2. Saving it adds a second row instead of changing the first, so the rows in
            // Id order read 40 and then 55.
            Assert.Contains("entry txt_totalEnquiries: 0", app.Do("tap homebtn", "tap My Schedule", "pick schedulePageView 4", "pick employeeList 1", "pick lst_evalParameters 7"));
            app.Do("set txt_totalEnquiries 55", "set pic_traningStatus On Going", "tap btn_save");
            Assert.Equal(new[] { 40, 55 }, Saved().KPIParametersModel.OrderBy(p => p.Id).Select(p => p.NumberOfEnquiry));
        }

        [Fact]
        public void AdvisorCrmAndJobControllerKpiFormsReloadAndUpdateTheirOneRow()
        {
            using var app = new AppSession();
            app.LogIn();
            // The KPI Ratings item sits at a different position for each of these members: 5 for
            // member 2, 4 for member 3 and 3 for member 4. Each form is saved, reopened, changed
            // and saved again.
            app.Do("tap My Schedule", "pick schedulePageView 2", "pick employeeList 2", "pick lst_evalParameters 5", "set txt_TimeDelivery 90", "set txt_expressService 80",
                "set txt_sameDayDelivery 70", "set txt_InstantFeedback 60", "set txt_repeatRepair 5", "tap btn_saveSA", "pick lst_evalParameters 5", "set txt_repeatRepair 6", "tap btn_saveSA");
            Assert.Contains("5. check_true.png | KPI Ratings", app.Device.Screen);
            app.Do("back", "pick employeeList 3", "pick lst_evalParameters 4", "set txt_serviveReminder 1", "set txt_appointmentRatio 2", "set txt_PSFactivity 3",
                "set txt_complaintRate 4", "set txt_resolutionRate 5", "set txt_openComplaint 6", "set txt_customerSatisfaction 7", "tap btn_saveCRM");
            Assert.Contains("entry txt_customerSatisfaction: 7", app.Do("pick lst_evalParameters 4"));
            app.Do("set txt_customerSatisfaction 8", "tap btn_saveCRM", "back", "pick employeeList 4", "pick lst_evalParameters 3", "set txt_repeateRepairJC 1",
                "set txt_serviceQuality 2", "set txt_cptv 3", "set txt_ART 4", "tap btn_saveJC", "pick lst_evalParameters 3", "set txt_ART 5", "tap btn_saveJC");
            Assert.Contains("3. check_true.png | KPI Ratings", app.Device.Screen);
            var saved = Saved();
            // Single shows that a second save updates the one row and does not add another. The
            // stored figures are strings: "6", "8" and "5" are the last values entered.
            Assert.Equal(("6", "8", "5"), (saved.sA_KPIModels.Single().RepeatRepair, saved.cRM_KPIModels.Single().CustomerSatisfactionRate, saved.jC_KPIModels.Single().ART));
        }

        [Fact]
        public void ProfilePhotoIsScaledShownAndStored()
        {
            using var app = new AppSession();
            app.LogIn();
            var photo = Path.Combine(app.Home, "a.png");
            // A 40 × 30 PNG is encoded with SkiaSharp, so the scaling of a real image can be
            // checked.
            using (var bitmap = new SKBitmap(40, 30))
                File.WriteAllBytes(photo, SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, 100).ToArray());
            app.Do("tap My Schedule", "pick schedulePageView 2", "pick employeeList 1", "tap img_Profile");
            Assert.Contains("image img_gallery: gallery.png", app.Device.Screen);
            Assert.DoesNotContain("img_gallery", app.Do("tap btn_cancelImageOptions"));
            // "photo" with no path makes the picker return nothing, and picking from the gallery
            // then leaves uploadedPic null.
            app.Do("photo", "tap img_Profile", "tap stk_gallery");
            Assert.Null(Member("E1001").uploadedPic);
            // The camera returns the 40 × 30 file. The profile image becomes a stream source,
            // ImageUpdated becomes "Y", and the stored bytes decode to 200 × 200, so the source is
            // stretched to a square.
            app.Do($"photo {photo}", "tap img_Profile", "tap stk_camera");
            Assert.Contains("image img_Profile: StreamImageSource", app.Device.Screen);
            var ravi = Member("E1001");
            Assert.Equal("Y", ravi.ImageUpdated);
            using var stored = SKBitmap.Decode(ravi.uploadedPic);
            Assert.Equal((200, 200), (stored.Width, stored.Height));
        }

        [Fact]
        public void SubmittingPostsTheEvaluationAndClosesTheMember()
        {
            using var app = new AppSession();
            app.LogIn();
            // A full evaluation: skill 1 answered with 2 of 3 on, the KPI form filled with 40
            // enquiries, then submit. Posted is keyed by endpoint and holds the JSON bodies sent.
            app.Do("tap My Schedule", "pick schedulePageView 2", "pick employeeList 1", "pick lst_evalParameters 1", "set answer 1 on", "set answer 3 on", "tap btn_save",
                "pick lst_evalParameters 7", "set txt_totalEnquiries 40", "set pic_traningStatus On Going", "tap btn_save", "tap btn_submitEvaluationButton");
            Assert.Contains("1. check_true.png | Ravi Kumar", app.Device.Screen);
            Assert.Equal("Y", Member("E1001").evaluationDone);
            Assert.Contains("\"NumberOfEnquiry\":40", app.Store.Posted["StaffEvaluation/KPIParameters"].Single());
            // After submit the member can neither be reopened nor removed.
            Assert.Contains("ALERT: Alert: Evaluation Already Done.", app.Do("pick employeeList 1"));
            Assert.Contains("ALERT: Alert: Staff evaluation done. You can't remove the staff.", app.Do("tap btn_remove 1"));
            // On visit 4 the chart shows Greeting=66.7, which matches 2 of the 3 greeting answers
            // saved on (2 / 3 = 66.7 % to one decimal).
            app.Do("tap homebtn", "tap My Schedule", "pick schedulePageView 4", "pick employeeList 1");
            Assert.Contains("Greeting=66.7,", app.Device.Screen);
        }

        [Fact]
        public void MemberMarkedDoneByTheIndicatorCanBeNeitherReopenedNorRemoved()
        {
            using var app = new AppSession();
            app.LogIn();
            app.Do("tap My Schedule", "pick schedulePageView 2");
            // Setting EvalutionIndic to "D", with evaluationDone left as it is, is enough to block
            // reopening and removal, and no removal is sent.
            Change("E1003", e => e.EvalutionIndic = "D");
            app.Do("tap employeeList");
            Assert.Contains("ALERT: Alert: Evaluation Already Done.", app.Do("pick employeeList 3"));
            Assert.Contains("ALERT: Alert: Staff evaluation done. You can't remove the staff.", app.Do("tap btn_remove 3"));
            Assert.Empty(app.Store.RemovedStaff);
        }

        [Fact]
        public void OfflineRemovalAndSubmitSendNothing()
        {
            using var app = new AppSession();
            app.LogIn();
            // While offline, removal is refused before any popup and submit fails with the
            // connection alert. An empty Posted shows that nothing reached the back end.
            app.Do("tap My Schedule", "pick schedulePageView 2", "offline");
            Assert.Contains("ALERT: Alert: Please Connect to the Internet", app.Do("tap btn_remove 4"));
            Assert.Contains("ALERT: OOPs something went wrong: You might not have a working internet connection.", app.Do("pick employeeList 1", "tap btn_submitEvaluationButton"));
            Assert.Empty(app.Store.Posted);
        }

        [Fact]
        public void ChartIsHiddenWithPartialOrNoScores()
        {
            using var app = new AppSession();
            app.LogIn();
            // On the first visit, member 1 has no scores and member 2 only some. The chart is left
            // out in both cases.
            Assert.DoesNotContain("chrt_prevEvaluation", app.Do("tap My Schedule", "pick schedulePageView 1", "pick employeeList 1"));
            Assert.StartsWith("=== userProfile \"Anita Shah\"", app.Device.Screen);
            Assert.DoesNotContain("chrt_prevEvaluation", app.Do("back", "pick employeeList 2"));
            Assert.StartsWith("=== userProfile \"Tarun Bose\"", app.Device.Screen);
        }
    }
}
