using System;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using caldevik.Presentation;
using Xamarin.Forms;
using Xunit;

namespace caldevik.Tests
{
    /// <summary>One test for each job, from the launch, as a user does it on the phone.</summary>
    [Collection("Phone")]
    public class JobTests
    {
        [Fact]
        public void Launch_ShowsServerTextsDynamicTilesRotatesAndRegistersTheDevice()
        {
            using var session = new PhoneSession();
            var screen = session.LaunchOutput;
            Assert.Contains("=== WelcomeScreen ===", screen);
            Assert.Contains("carousel: 1/3 Welcome to Example Taekwondo Academy", screen);
            Assert.Contains("tile: Summer Camp", screen);
            Assert.Contains("tile: Tournaments", screen);

            // Launch must register the device once, under Global.DeviceToken. The server keeps
            // latitude and longitude as the strings the form carried, hence the string compares.
            var device = Assert.Single(session.State.Snapshot("Devices"));
            Assert.Equal(Global.DeviceToken, (string)device["DeviceId"]);
            Assert.Equal("40.75", (string)device["Latitude"]);
            Assert.Equal("-73.99", (string)device["Longitude"]);

            // The handler runs on the UI thread through Phone.Ui while the test thread reads the
            // queue, so the queue must be a concurrent one.
            var changes = new System.Collections.Concurrent.ConcurrentQueue<PositionChangedEventArgs>();
            var carousel = session.Find<CarouselView>("carouselViewWelcome");
            session.Phone.Ui(() => carousel.PositionChanged += (sender, e) => changes.Enqueue(e));
            // The sleep expects at least one automatic slide change within 3.3 s. Every change
            // must step forward by one and wrap after the third slide, as in (2 + 1) % 3 = 0.
            Thread.Sleep(3300);
            Assert.NotEmpty(changes);
            Assert.All(changes, e => Assert.Equal((e.PreviousPosition + 1) % 3, e.CurrentPosition));
            // Indicator names count from 1, so position 0 maps to btnIndicator1. The indicator for
            // the last position reached must be red, and its colour is read on the UI thread.
            var indicator = session.Find<Button>("btnIndicator" + (changes.Last().CurrentPosition + 1));
            Assert.Equal(Color.Red, session.Phone.Ui(() => indicator.BackgroundColor));
        }

        [Fact]
        public void ContactUs_ListsNearestFirstAndOpensDirectionsCallAndEmail()
        {
            using var session = new PhoneSession();
            // Rows must come sorted by distance from the phone's fix. Riverside shows 0.0 miles
            // because its pin, checked below, sits at the same 40.75, -73.99 stored for the device
            // at launch.
            var list = PhoneSession.Lines(session.Send("tap Contact Us"), "row:");
            Assert.Equal(new[] { "row: Riverside Dojo | 0.0 miles", "row: Lakeside Dojo | 0.9 miles", "row: Hillside Dojo | 15.1 miles" }, list);

            var detail = session.Send("tap Riverside Dojo");
            Assert.Contains("label: 100 River Road, Springfield", detail);
            Assert.Contains("pin: 100 River Road, Springfield (40.75, -73.99)", detail);
            Assert.Contains("row: Sunday | Slot 1: | Closed | Slot 2: | Closed | Slot 3: | Closed", detail);

            // The address is form-encoded into the geo URI: spaces become + and the comma becomes
            // %2C.
            Assert.Contains("open: geo:0,0?q=100+River+Road%2C+Springfield", session.Send("tap Get Directions"));
            Assert.Contains("dial: 555-0101", session.Send("tap Call Us"));
            Assert.Contains("email: to=riverside@example.com subject= body=", session.Send("tap Email Us"));
        }

        [Fact]
        public void Messages_ShowAlertsAndNewsNewestFirst_AlertOpensItsEvent_MessageOpensItsText()
        {
            using var session = new PhoneSession();
            // Alerts are expected newest first. Tapping one opens its event's page, and back
            // returns to the list so that the News tab can be tapped.
            var alerts = PhoneSession.Lines(session.Send("tap Messages"), "row:");
            Assert.StartsWith("row: Tournament team", alerts[0]);
            Assert.StartsWith("row: Sign up for the ceremony", alerts[1]);

            var ev = session.Send("tap Tournament team");
            Assert.Contains("=== EventDetailPage ===", ev);
            Assert.Contains("label: Summer Tournament", ev);
            session.Send("back");

            var news = PhoneSession.Lines(session.Send("tap News"), "row:");
            Assert.StartsWith("row: Closed for the holiday", news[0]);
            var message = session.Send("tap New class times");
            Assert.Contains("label: From next month the Juniors class on Wednesdays starts at 5:30 PM instead of 5:00 PM, so that students coming straight from school have time to change.", message);
        }

        [Fact]
        public void Events_SignUpAddsTheAttendeeAndThePeoplePageListsThem()
        {
            using var session = new PhoneSession();
            var upcoming = PhoneSession.Lines(session.Send("tap Events"), "row:");
            Assert.Contains("Summer Tournament", upcoming[0]);
            Assert.Contains("Black Belt Ceremony", upcoming[1]);

            // The ceremony starts with one attendee. Going posts the typed name, and the server's
            // log line in the same output proves that the POST for EventId 3 got 200 before the
            // button shows 2.
            Assert.Contains("button: 1 Going", session.Send("tap Black Belt Ceremony"));
            session.Send("type Your name Dana Fox");
            var after = session.Send("tap Going");
            Assert.Contains("button: 2 Going", after);
            Assert.Contains("POST /Event/AddEventAttendesDetails EventId=3 UserName=Dana Fox -> 200", after);

            // The button text doubles as the tap target that opens the people page.
            var people = session.Send("tap 2 Going");
            Assert.Contains("label: 2 Going", people);
            Assert.Contains("row: Dana Fox", people);
        }

        [Fact]
        public void AboutUs_OpensTheEntryAsHtml()
        {
            using var session = new PhoneSession();
            Assert.Contains("row: Our Instructors", session.Send("tap About Us"));
            Assert.Contains("web: html <h1>Our Instructors</h1>", session.Send("tap Our Instructors"));
        }

        [Fact]
        public void Classes_OpensTheCurriculumPdfInTheViewer()
        {
            using var session = new PhoneSession();
            Assert.Contains("row: Adults", session.Send("tap Classes"));
            var detail = session.Send("tap Adults");
            Assert.Contains("=== ClassesDetailPage ===", detail);
            // The PDF is shown through the Google Docs viewer, with its address percent-encoded
            // into the url parameter.
            Assert.Contains("web: https://docs.google.com/gview?embedded=true&url=https%3A%2F%2Fwww.example.com%2Fpdf%2Fadults.pdf", detail);
        }

        [Fact]
        public void BeginnerTrial_RefusesAnEmptyNameThenMailsTheSchool()
        {
            using var session = new PhoneSession();
            session.Send("tap Beginner Trial");
            // With the name empty, Send must alert and print no email: line, which proves nothing
            // was sent.
            var refused = session.Send("tap Send");
            Assert.Contains("alert: Alert - Please enter your name. [ok]", refused);
            Assert.DoesNotContain("email:", refused);

            session.Send("type Name Dana Fox");
            session.Send("type Phone 555-0199");
            session.Send("type Email dana@example.org");
            var sent = session.Send("tap Send");
            Assert.Contains("keyboard: hidden", sent);
            Assert.Contains("email: to=info@example.com subject=Beginner Trial Class body=Name: Dana Fox\\nPhone: 555-0199\\nEmail: dana@example.org", sent);
        }

        [Fact]
        public void ReferAFriend_OpensTheMailComposer()
        {
            using var session = new PhoneSession();
            session.Send("tap Refer A Friend");
            var mail = session.Send("tap Email your friend");
            Assert.Contains("email: to=info@example.com subject=Trial Class body=Beginner Trial classes\\nExample Taekwondo Academy!!!", mail);
        }

        [Fact]
        public void Connect_OpensEachChannel()
        {
            using var session = new PhoneSession();
            session.Send("tap Connect");
            Assert.Contains("open: https://www.example.com", session.Send("tap Website"));
            Assert.Contains("open: https://www.facebook.com/example", session.Send("tap Facebook"));
            Assert.Contains("open: https://www.youtube.com/channel/example", session.Send("tap Youtube"));
            Assert.Contains("open: instagram://user?username=example", session.Send("tap Instagram"));
        }

        [Fact]
        public void Gallery_OpensAPictureAndUploadsOneForApproval()
        {
            using var session = new PhoneSession();
            // Five approved pictures are expected, with the thumbnail of number 5 first.
            var pictures = PhoneSession.Lines(session.Send("tap Gallery"), "picture:");
            Assert.Equal("picture: https://www.example.com/gallery/thumb/5.jpg", pictures[0]);
            Assert.Equal(5, pictures.Count);

            // A tap finds a picture by the end of its thumbnail address, and the detail page shows
            // the full-size file.
            var full = session.Send("tap thumb/4.jpg");
            Assert.Contains("=== PictureBoardDetailPage ===", full);
            Assert.Contains("picture: https://www.example.com/gallery/4.jpg", full);
            session.Send("back");

            var file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "caldevik-upload.jpg");
            System.IO.File.WriteAllBytes(file, new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
            session.Send("photo " + file);
            var upload = session.Send("tap Upload");
            System.IO.File.Delete(file);
            Assert.Contains("POST /UploadImage/UploadData caldevik-upload.jpg (4 bytes) held for approval", upload);
            Assert.Contains("alert: Picture Uploaded - It will be visible after admin approval. [OK]", upload);
            // The newest stored image must be held unapproved.
            Assert.False((bool)session.State.Snapshot("Images").Last()["Approved"]);
            // Only the last screen printed, the text from the last ===, is counted. It still shows
            // five pictures because the server lists only approved images.
            Assert.Equal(5, PhoneSession.Lines(upload.Substring(upload.LastIndexOf("===", StringComparison.Ordinal)), "picture:").Count);
        }

        [Fact]
        public void BirthdayParties_ShowsTheServerHtml()
        {
            using var session = new PhoneSession();
            Assert.Contains("web: html <h1>Birthday Parties</h1>", session.Send("tap Birthday Parties"));
        }

        [Fact]
        public void TaekwondoTerms_ListsTermsWithDescriptionsAndOpensOne()
        {
            using var session = new PhoneSession();
            var rows = PhoneSession.Lines(session.Send("tap Taekwondo Terms"), "row:");
            Assert.Equal(new[] { "row: Charyot | Attention", "row: Kyungye | Bow", "row: Sijak | Begin" }, rows);
            Assert.Contains("web: html <p><b>Sijak</b>: begin the exercise.</p>", session.Send("tap Sijak"));
        }

        [Fact]
        public void Documents_ListsByIdAndOpensThePdf()
        {
            using var session = new PhoneSession();
            var rows = PhoneSession.Lines(session.Send("tap Documents"), "row:");
            Assert.Equal(new[] { "row: Student Handbook", "row: Class Schedule", "row: Belt Testing Requirements" }, rows);
            Assert.Contains("web: https://docs.google.com/gview?embedded=true&url=https%3A%2F%2Fwww.example.com%2Fpdf%2Fschedule.pdf", session.Send("tap Class Schedule"));
        }

        [Fact]
        public void Vimeo_ShowsTheChannelAndHomeReturnsToIt()
        {
            using var session = new PhoneSession();
            Assert.Contains("web: https://vimeo.com/channels/example", session.Send("tap Vimeo"));
            // The web view is moved elsewhere on the UI thread so that Home has to bring the
            // channel back.
            session.Phone.Ui(() => session.Phone.TopPage.FindByName<WebView>("webViewVimeo").Source = "https://vimeo.com/123456");
            Assert.Contains("web: https://vimeo.com/channels/example", session.Send("tap Home"));
        }

        [Fact]
        public void Share_OpensTheShareSheet()
        {
            using var session = new PhoneSession();
            Assert.Contains("share: title=Example Taekwondo Academy text=Example Taekwondo Academy url=https://www.example.com", session.Send("tap Share"));
        }

        [Fact]
        public void DynamicTile_OpensItsServerPage()
        {
            using var session = new PhoneSession();
            var page = session.Send("tap Tournaments");
            Assert.Contains("=== DynamicPage ===", page);
            Assert.Contains("label: Tournaments", page);
            Assert.Contains("web: html <h1>Tournaments</h1>", page);
        }

        [Fact]
        public void Back_OnTheWelcomeScreenShowsTheExitToast()
        {
            using var session = new PhoneSession();
            // The first back on the welcome screen only shows the toast and stays on that screen.
            var back = session.Send("back");
            Assert.Contains("toast: Exit - Click Back Again to Exit", back);
            Assert.Contains("=== WelcomeScreen ===", back);
        }

        /// <summary>
        /// The phone runs in a network namespace of its own: offline at start, then a link comes
        /// up and goes down again.
        /// </summary>
        [Fact]
        public void Connectivity_AlertsWhenOfflineAndWhenTheConnectionChanges()
        {
            // A fresh folder for each run holds the script, the input fifo and the app's output.
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "caldevik-net-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(folder);
            string script = System.IO.Path.Combine(folder, "run.sh");
            // The app reads commands from the fifo. Its open blocks until exec 3> in opens the
            // writing end, which then stays open so that input does not end before quit. Each
            // waitfor polls out.txt every 0.1 s up to 300 times, about 30 s. Only loopback is up
            // at first, and loopback does not count as a network, so the app starts offline. The
            // veth pair then adds links that are up, and downing v0 is expected to read as a lost
            // connection.
            System.IO.File.WriteAllText(script, string.Join("\n",
                "cd \"$(dirname \"$0\")\"",
                "waitfor() { for i in $(seq 300); do grep -q \"$1\" out.txt && return; sleep 0.1; done; }",
                "ip link set lo up",
                "mkfifo in",
                $"dotnet \"{System.IO.Path.Combine(AppContext.BaseDirectory, "Device.dll")}\" < in > out.txt 2>&1 &",
                "exec 3> in",
                "waitfor '=== WelcomeScreen'",
                "ip link add v0 type veth peer name v1 && ip link set v1 up && ip link set v0 up",
                "waitfor 'Connection established'",
                "ip link set v0 down",
                "waitfor 'Lost connection'",
                "echo quit >&3",
                "wait"));
            // unshare -r maps the current user to root and -n creates a new network namespace, so
            // the ip commands need no privileges and affect only that namespace.
            var run = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("unshare", $"-rn bash \"{script}\"") { RedirectStandardOutput = true, RedirectStandardError = true });
            // A stuck run is cut off after 120 s, and the output is read either way.
            run.WaitForExit(120000);
            var output = System.IO.File.ReadAllText(System.IO.Path.Combine(folder, "out.txt"));
            System.IO.Directory.Delete(folder, true);

            // All three alerts must appear in the order offline, established, lost. The full
            // output serves as the failure message.
            int offline = output.IndexOf("alert: Alert - No Network Connection! [ok]", StringComparison.Ordinal);
            int established = output.IndexOf("alert: Alert - Connection established [ok]", StringComparison.Ordinal);
            int lost = output.IndexOf("alert: Alert - Lost connection [ok]", StringComparison.Ordinal);
            Assert.True(offline >= 0 && established > offline && lost > established, output);
            Assert.DoesNotContain("FATAL EXCEPTION", output);
        }

        [Fact]
        public void Push_BecomesANotificationAndTheTokenRefreshSetsTheDeviceToken()
        {
            using var session = new PhoneSession();
            // At launch the token refresh must have copied the Firebase instance token into
            // Global.DeviceToken.
            Assert.Equal(Firebase.Iid.FirebaseInstanceId.Instance.Token, Global.DeviceToken);
            // The push's message field is itself a JSON string, escaped twice, that carries the
            // notification text and date. The notification must show the title, a dash, then the
            // text.
            var push = session.Send("push {\"title\":\"Belt test\",\"message\":\"{\\\"notificationText\\\":\\\"Saturday 10am\\\",\\\"notificationDate\\\":\\\"2027-01-09T10:00:00\\\"}\"}");
            Assert.Contains("notification 1091000: Belt test - Saturday 10am", push);
        }

        [Fact]
        public void MoreTabPage_ListsFixedEntriesAndServerPagesAndOpensThem()
        {
            using var session = new PhoneSession();
            session.Phone.Ui(() =>
            {
                // The page is pushed and loaded on the UI thread, and LoadDynamicPagesAsync is not
                // awaited.
                var more = new MoreTabPage();
                session.Phone.TopPage.Navigation.PushModalAsync(more);
                more.LoadDynamicPagesAsync();
            });
            var rows = PhoneSession.Lines(session.Phone.Look(), "row:");
            Assert.Equal("row: About Us", rows[0]);
            // Ten fixed rows come first, so Skip(10) must leave exactly the three server pages.
            Assert.Equal(new[] { "row: Summer Camp", "row: Tournaments", "row: Uniforms" }, rows.Skip(10));
            Assert.Contains("web: html <h1>Uniforms</h1>", session.Send("tap Uniforms"));
            session.Send("back");
            Assert.Contains("=== TaekwondoTermsListPage ===", session.Send("tap Taekwondo Terms"));
        }

        [Fact]
        public void DocumentListPage_ListsLocationsWithAPdfAndOpensOne()
        {
            // The edit blanks one location's Pdf in the server data. The page is expected to list
            // only locations that have a PDF, so two rows remain.
            using var session = new PhoneSession(data => ((JsonArray)data["Locations"])[1]["Pdf"] = "");
            session.Phone.Ui(() => session.Phone.TopPage.Navigation.PushModalAsync(new DocumentListPage()));
            var rows = PhoneSession.Lines(session.Phone.Look(), "row:");
            Assert.Equal(new[] { "row: Riverside Dojo", "row: Lakeside Dojo" }, rows);
            var detail = session.Send("tap Lakeside Dojo");
            Assert.Contains("label: Lakeside Dojo", detail);
            Assert.Contains("web: https://docs.google.com/gview?embedded=true&url=https%3A%2F%2Fwww.example.com%2Fpdf%2Flakeside-schedule.pdf", detail);
        }
    }
}
