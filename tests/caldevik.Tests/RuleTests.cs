/*
 * Tests that check the rules the app's screens depend on. Some build models directly from JSON and
 * read their display properties. Others start a PhoneSession with edited seed data, drive the
 * phone with text commands, and filter its output to lines with a given prefix such as "row:".
 * Some also read the server's stored data through State.Snapshot to see what the app sent. The
 * tests run in the "Phone" collection, which has parallel runs turned off, because sessions and
 * tests write to shared static Global fields and the default thread culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using caldevik.BusinessLogic;
using caldevik.Presentation;
using FFImageLoading.Forms;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace caldevik.Tests
{
    /// <summary>The rules that the jobs rest on, related cases grouped.</summary>
    [Collection("Phone")]
    public class RuleTests
    {
        /// <summary>
        /// The "s" pattern gives local time as yyyy-MM-ddTHH:mm:ss with no zone, the shape the
        /// Events test parses back with the invariant culture; the invariant culture keeps the
        /// string the same even if the thread culture has been changed.
        /// </summary>
        static string Iso(DateTime date) => date.ToString("s", CultureInfo.InvariantCulture);

        [Fact]
        public void Distance_IsTheGreatCircleInMiles_ShownToOneDecimal()
        {
            // New York to Los Angeles is about 2445 miles along the great circle, so the range
            // allows a few miles for the earth radius used.
            double newYorkToLosAngeles = new Coordinates(40.7128, -74.0060).DistanceTo(new Coordinates(34.0522, -118.2437), UnitOfLength.Miles);
            Assert.InRange(newYorkToLosAngeles, 2440, 2450);
            // The third argument rounds both values to nine decimal places, so the distance from a
            // point to itself must be zero to within 1e-9.
            Assert.Equal(0, new Coordinates(51.5, -0.12).DistanceTo(new Coordinates(51.5, -0.12), UnitOfLength.Miles), 9);

            // ContactUsModel takes the device fix from these globals. Lakeside is 0.01° north and
            // 0.01° east: about 0.69 miles north and 0.52 miles east at this latitude, roughly
            // 0.87 miles, shown as "0.9 miles".
            Global.Gl_DeviceLatitude = 40.75;
            Global.Gl_DeviceLongitude = -73.99;
            var lakeside = new ContactUsModel(JToken.Parse("{\"Name\":\"Lakeside\",\"Latitude\":\"40.76\",\"Longitude\":\"-73.98\",\"TimingsList\":[]}"));
            Assert.Equal("0.9 miles", lakeside.DisplayDistanceFormat);
        }

        [Fact]
        public void Locations_AreSortedNearestFirstFromTheDevicesFix_EvenUnderACommaDecimalCulture_AndWithoutAFixNoDeviceIsRegistered()
        {
            // The location string goes into DEVICE_LOCATION; Hillside sits at this fix, so it
            // comes first at 0.0 miles and Riverside comes last.
            using (var session = new PhoneSession(location: "40.9,-74.2"))
            {
                var rows = PhoneSession.Lines(session.Send("tap Contact Us"), "row:");
                Assert.Equal("row: Hillside Dojo | 0.0 miles", rows[0]);
                Assert.StartsWith("row: Riverside Dojo", rows[2]);
            }
            // A null location removes the environment variable, so there is no fix: no device row
            // reaches the server, and the latitude stays at the 0 the session set.
            using (var session = new PhoneSession(location: null))
            {
                Assert.Empty(session.State.Snapshot("Devices"));
                Assert.Equal(0, Global.Gl_DeviceLatitude);
            }
            // Under de-DE the decimal separator is a comma. Displayed distances must use it
            // ("0,9"), while the "lat,long" location, the map pin and the latitude stored on the
            // server keep a point.
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-DE");
            try
            {
                using var session = new PhoneSession();
                var rows = PhoneSession.Lines(session.Send("tap Contact Us"), "row:");
                Assert.Equal(new[] { "row: Riverside Dojo | 0,0 miles", "row: Lakeside Dojo | 0,9 miles", "row: Hillside Dojo | 15,1 miles" }, rows);
                Assert.Contains("pin: 100 River Road, Springfield (40.75, -73.99)", session.Send("tap Riverside Dojo"));
                Assert.Equal("40.75", (string)Assert.Single(session.State.Snapshot("Devices"))["Latitude"]);
            }
            finally
            {
                // Setting the culture back to null keeps the comma culture out of later tests in
                // the collection.
                CultureInfo.DefaultThreadCurrentCulture = null;
            }
        }

        [Fact]
        public void OpeningHours_AnEmptyOrMissingSlotIsClosed()
        {
            // Slot2 is an empty string and Slot3 is missing entirely; both must read "Closed".
            var day = new ContactUsOpeningHoursDetail(JToken.Parse("{\"WeekDay\":\"Monday\",\"Slot1\":\"9:00 - 10:00\",\"Slot2\":\"\"}"));
            Assert.Equal("9:00 - 10:00", day.Slot1);
            Assert.Equal("Closed", day.Slot2);
            Assert.Equal("Closed", day.Slot3);
        }

        [Fact]
        public void MessagePreviews_Cut82OrMoreCharactersTo80_AndDatesAreShownShort()
        {
            // 81 characters stay whole, and 82 are cut to 80 plus "...", so 81 is the longest text
            // kept as it is.
            string text81 = new string('a', 81);
            string text82 = new string('b', 82);
            var message = new MessageModel(JToken.Parse($"{{\"Title\":\"T\",\"Message1\":\"{text81}\",\"NotificationDate\":\"2026-10-05T09:00:00\",\"status\":true}}"));
            Assert.Equal(text81, message.MessageTextPreview);
            // The expected date is built with ToShortDateString, so the check holds in any culture
            // instead of pinning one format.
            Assert.Equal(new DateTime(2026, 10, 5, 9, 0, 0).ToShortDateString(), message.MessageDisplayDate);

            var notification = new NotificationModel(JToken.Parse($"{{\"NotificationTitle\":\"T\",\"NotificationText\":\"{text82}\",\"NotificationDate\":\"2026-11-01T10:00:00\",\"status\":true,\"EventId\":3}}"));
            Assert.Equal(new string('b', 80) + "...", notification.NotificationTextPreview);
            Assert.Equal(new DateTime(2026, 11, 1).ToShortDateString(), notification.NotificationDisplayDate);

            // A preview turns a line break into a single space; this model is built through its
            // setter, not from JSON.
            var twoLines = new MessageModel { MessageText = "first" + Environment.NewLine + "second" };
            Assert.Equal("first second", twoLines.MessageTextPreview);
        }

        [Fact]
        public void Events_SplitAtNow_UpcomingSoonestFirst_PastLatestFirst_PastHasNoSignUp()
        {
            // Two events, one hour either side of now, test the split close to the present moment.
            // The name is the third " | " field of each row.
            using (var session = new PhoneSession(data =>
            {
                var events = (JsonArray)data["Events"];
                events.Add(new JsonObject { ["Id"] = 7, ["EventName"] = "An hour ago", ["Location"] = "Riverside Dojo", ["EventDate"] = Iso(DateTime.Now.AddHours(-1)), ["EventAttendes"] = new JsonArray() });
                events.Add(new JsonObject { ["Id"] = 8, ["EventName"] = "In an hour", ["Location"] = "Riverside Dojo", ["EventDate"] = Iso(DateTime.Now.AddHours(1)), ["EventAttendes"] = new JsonArray() });
            }))
            {
                var upcoming = PhoneSession.Lines(session.Send("tap Events"), "row:");
                Assert.Equal(new[] { "In an hour", "Summer Tournament", "Black Belt Ceremony" }, upcoming.Select(row => row.Split(" | ")[2]));
                var past = PhoneSession.Lines(session.Send("tap Past Events"), "row:");
                Assert.Equal(new[] { "An hour ago", "Holiday Party", "Spring Belt Test" }, past.Select(row => row.Split(" | ")[2]));

                // A past event shows its attendee count but no name entry for signing up.
                var detail = session.Send("tap Spring Belt Test");
                Assert.Contains("button: 3 Went", detail);
                Assert.DoesNotContain("entry: Your name", detail);
            }
            // Only past events are kept. DeepClone is needed because a System.Text.Json node
            // cannot be added to a second parent.
            using (var session = new PhoneSession(data => data["Events"] = new JsonArray(((JsonArray)data["Events"])
                .Where(ev => DateTime.Parse((string)ev["EventDate"], CultureInfo.InvariantCulture) < DateTime.Now).Select(ev => ev.DeepClone()).ToArray())))
            {
                Assert.Contains("label: No Upcoming events.", session.Send("tap Events"));
            }
        }

        [Fact]
        public void EventSignUp_WithAnEmptyNameAlertsAndPostsNothing()
        {
            // Summer Tournament has Id 4 in the seed data; its attendee list on the server must
            // stay empty after the refused sign-up.
            using var session = new PhoneSession();
            session.Send("tap Events");
            session.Send("tap Summer Tournament");
            var refused = session.Send("tap Going");
            Assert.Contains("alert: Alert - Please enter your name. [ok]", refused);
            Assert.DoesNotContain("POST", refused);
            Assert.Empty((JsonArray)session.State.Snapshot("Events").Single(ev => (int)ev["Id"] == 4)["EventAttendes"]);
        }

        [Fact]
        public void AlertsAndNews_WithNothingToShowSaySo()
        {
            // Empty arrays for both feeds must show the placeholder labels, not empty lists.
            using var session = new PhoneSession(data =>
            {
                data["Notifications"] = new JsonArray();
                data["Messages"] = new JsonArray();
            });
            Assert.Contains("label: No alerts.", session.Send("tap Messages"));
            Assert.Contains("label: No news.", session.Send("tap News"));
        }

        [Fact]
        public void DynamicTiles_OnlyTheFirstTwoPagesBecomeTiles_AndAnEmptyTileIgnoresTaps()
        {
            using (var session = new PhoneSession())
            {
                // The seed data's Uniforms page lies past the first two dynamic pages, so it gets
                // no tile.
                Assert.DoesNotContain("tile: Uniforms", session.LaunchOutput);
            }
            // With only one dynamic page left, the second tile has an empty label. Tapping it
            // returns true, but the welcome screen stays on top.
            using (var session = new PhoneSession(data => data["DynamicPages"] = new JsonArray(((JsonArray)data["DynamicPages"])[0].DeepClone())))
            {
                Assert.Equal("", session.Find<SwitchboardButton>("DynamicButton2").Label);
                Assert.True(session.Phone.Ui(() => PhoneStandIn.Screen.Items(session.Phone.TopPage).Single(item => item.Kind == "tile" && item.Text == "").Tap()));
                Assert.Contains("=== WelcomeScreen ===", session.Phone.Look());
            }
        }

        [Fact]
        public void WelcomeTexts_ReplaceTheDefaults_ThreeAtMost()
        {
            // A fourth text is added; the carousel takes only the first three, and they replace
            // all the defaults.
            using (var session = new PhoneSession(data => ((JsonArray)data["WelcomeTexts"]).Add(new JsonObject { ["Id"] = 4, ["WelcomeText"] = "A fourth text" })))
            {
                var slides = (List<WelcomeScreenTabModel>)session.Find<CarouselView>("carouselViewWelcome").ItemsSource;
                Assert.Equal(new[]
                {
                    "Welcome to Example Taekwondo Academy: classes for every age and every level.",
                    "Focus, fitness and self-control, one class at a time.",
                    "Book a free beginner trial class from this app."
                }, slides.Select(slide => slide.LabelText));
            }
            // One text fills slide 0, and slides 1 and 2 keep their default texts.
            using (var session = new PhoneSession(data => data["WelcomeTexts"] = new JsonArray(new JsonObject { ["Id"] = 1, ["WelcomeText"] = "Only one" })))
            {
                var slides = (List<WelcomeScreenTabModel>)session.Find<CarouselView>("carouselViewWelcome").ItemsSource;
                Assert.Equal("Only one", slides[0].LabelText);
                Assert.StartsWith("We strive to develop", slides[1].LabelText);
                Assert.StartsWith("We strive to develop", slides[2].LabelText);
            }
        }

        [Fact]
        public void Gallery_FillsFourPicturesARowNewestFirst_PreferringTheThumbnail()
        {
            using var session = new PhoneSession();
            // Each picture is reduced to its row, column and source URI, all read on the UI
            // thread.
            List<(int, int, string)> Cells(Page page) => session.Phone.Ui(() => page.FindByName<Grid>("gridImages").Children.OfType<CachedImage>()
                .Select(image => (Grid.GetRow(image), Grid.GetColumn(image), ((UriImageSource)image.Source).Uri.OriginalString)).ToList());
            session.Send("tap Gallery");
            // Pictures 5 to 1 come newest first, four to a row, so the fifth goes to row 1, column
            // 0. Picture 3 has no thumbnail and falls back to its full image.
            var expected = new[]
            {
                (0, 0, "https://www.example.com/gallery/thumb/5.jpg"),
                (0, 1, "https://www.example.com/gallery/thumb/4.jpg"),
                (0, 2, "https://www.example.com/gallery/3.jpg"),
                (0, 3, "https://www.example.com/gallery/thumb/2.jpg"),
                (1, 0, "https://www.example.com/gallery/thumb/1.jpg")
            };
            Assert.Equal(expected, Cells(session.Phone.TopPage));
            // A page whose pictures arrive before its first layout, while its grid is -1 wide.
            var unshown = session.Phone.Ui(() => new PictureBoardPage());
            session.Phone.Look();
            Assert.Equal(expected, Cells(unshown));
        }

        /// <summary>
        /// The web service goes away while the app runs: pages still open and stop loading, the
        /// More page keeps its fixed entries, and a failed sign-up or upload gives its button back.
        /// </summary>
        [Fact]
        public void ServerGone_PagesOpenAndStopLoading_FixedEntriesStay_ButtonsComeBack()
        {
            // The server is stopped after the event detail opens, so the sign-up request fails,
            // and the Going button must be enabled again.
            using var session = new PhoneSession();
            bool Refreshing(string name) => session.Phone.Ui(() => session.Find<ListView>(name).IsRefreshing);
            bool Enabled(string name) => session.Phone.Ui(() => session.Find<Button>(name).IsEnabled);
            session.Send("tap Events");
            session.Send("tap Black Belt Ceremony");
            session.StopServer();
            session.Send("type Your name Dana Fox");
            session.Send("tap Going");
            Assert.True(Enabled("btnGoing"));
            session.Send("back");
            session.Send("back");

            // Each page must still open and must not be left with its list refreshing.
            Assert.Contains("=== ContactUsTabPage ===", session.Send("tap Contact Us"));
            session.Send("back");
            session.Send("tap About Us");
            Assert.False(Refreshing("listViewAboutUs"));
            session.Send("back");
            session.Send("tap Birthday Parties");
            Assert.False(Refreshing("listViewLoading"));
            session.Send("back");
            session.Send("tap Gallery");
            // The path points to a file that the test never creates, so the upload fails and its
            // button must come back.
            session.Send("photo " + System.IO.Path.Combine(System.IO.Path.GetTempPath(), "caldevik-missing.jpg"));
            session.Send("tap Upload");
            Assert.True(Enabled("btnUploadImage"));
            session.Send("back");

            // A new More page is opened and asked to load its dynamic pages with no server; its
            // ten fixed rows must remain.
            session.Phone.Ui(() =>
            {
                var more = new MoreTabPage();
                session.Phone.TopPage.Navigation.PushModalAsync(more);
                more.LoadDynamicPagesAsync();
            });
            Assert.Equal(10, PhoneSession.Lines(session.Phone.Look(), "row:").Count);
        }

        [Fact]
        public void PushNotification_IdIsBuiltFromTheDatesParts_AndAMessageWithoutATitleIsDropped()
        {
            // The id joins the month, then day, hour and minute as two digits each, and drops the
            // year: 2027-03-05T08:07 gives 3,05,08,07, which is 3050807. The message value is
            // itself JSON, so it is escaped twice.
            using var session = new PhoneSession();
            Assert.Contains("notification 3050807: Belt test - Bring your belt",
                session.Send("push {\"title\":\"Belt test\",\"message\":\"{\\\"notificationText\\\":\\\"Bring your belt\\\",\\\"notificationDate\\\":\\\"2027-03-05T08:07:00\\\"}\"}"));
            // "soon" cannot be parsed, and the id 1010000 matches month 1, day 01, 00:00.
            Assert.Contains("notification 1010000: Class moved - See the schedule",
                session.Send("push {\"title\":\"Class moved\",\"message\":\"{\\\"notificationText\\\":\\\"See the schedule\\\",\\\"notificationDate\\\":\\\"soon\\\"}\"}"));
            // A push with no title produces no notification line at all.
            Assert.DoesNotContain("notification",
                session.Send("push {\"message\":\"{\\\"notificationText\\\":\\\"No title\\\",\\\"notificationDate\\\":\\\"2027-03-05T08:07:00\\\"}\"}"));
        }
    }
}
