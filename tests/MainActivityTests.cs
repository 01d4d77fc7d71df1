/*
 * Drives MainActivity through Instrumentation: Start creates and resumes it on the main thread,
 * and Dispose pauses and destroys it. Each test points SENSOR_FINGER at a temp PGM file and writes
 * a synthetic ridge image there with Place, so the test controls what the sensor reads. Results
 * come back later, so WaitFor polls a view's text and Verify repeats its click while the reader
 * reports it is busy. Records parses the Get Information text and checks that current plus free
 * records make 5000.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Android.App;
using Android.Widget;
using Com.Morpho.Morphosmart.Sdk;
using Xunit;

// The sensor and its database last for the process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace XamarinPOC1.Tests
{
    /// <summary>
    /// MainActivity as its host drives it, on the sensor stand-in, with a finger file that each test places.
    /// </summary>
    public sealed class MainActivityTests : IDisposable
    {
        /// <summary>
        /// Verify retries on this text, and the busy test expects it.
        /// </summary>
        const string InUse = "Device In Use - Wait for device to finish and try again";
        static readonly string NoHit = "Error: No Hit  Code: " + ErrorCodes.MorphoErrorNoHit;
        static readonly string ConnectionError = "Error: Connection Error - Could not connect to sensor  Code: " + ErrorCodes.MorphoErrorCom;
        /// <summary>
        /// Every test uses this one path, which works only because the tests run one at a time.
        /// </summary>
        static readonly string Finger = Path.Combine(Path.GetTempPath(), "xamarinpoc1-test-finger.pgm");

        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets its own host and
        /// activity.
        /// </summary>
        readonly Instrumentation host = new Instrumentation();
        readonly MainActivity activity = new MainActivity();

        public MainActivityTests()
        {
            // Removes a finger left by an earlier test, so a test starts with no finger until it
            // calls Place.
            File.Delete(Finger);
            Environment.SetEnvironmentVariable("SENSOR_FINGER", Finger);
        }

        /// <summary>
        /// Reverses Start: pause, then destroy.
        /// </summary>
        public void Dispose() => host.RunOnMainSync(() =>
        {
            host.CallActivityOnPause(activity);
            host.CallActivityOnDestroy(activity);
        });

        void Start() => host.RunOnMainSync(() =>
        {
            // A null bundle means a first create with no saved state.
            host.CallActivityOnCreate(activity, null);
            host.CallActivityOnResume(activity);
        });

        /// <summary>
        /// Reads the view directly rather than on the main thread.
        /// </summary>
        string Text(int id) => activity.FindViewById<TextView>(id).Text;

        void Click(int id) => host.RunOnMainSync(() => activity.FindViewById<Button>(id).PerformClick());

        /// <summary>
        /// Waits up to 10 seconds for the view's text to pass the check, and gives the text.
        /// </summary>
        string WaitFor(int id, Func<string, bool> done)
        {
            // The check runs before any sleep, so text that already passes returns at once; after
            // 10 seconds the text is returned as it stands and the caller's assert decides.
            for (Stopwatch waited = Stopwatch.StartNew(); !done(Text(id)) && waited.Elapsed.TotalSeconds < 10;)
            {
                Thread.Sleep(20);
            }
            return Text(id);
        }

        /// <summary>
        /// Clicks Verify Finger, again while the reader is still busy with the last operation, and gives its result.
        /// </summary>
        string Verify()
        {
            for (Stopwatch waited = Stopwatch.StartNew(); ; Thread.Sleep(50))
            {
                Click(Resource.Id.button2);
                // "Scanning Finger" is the in-progress text; anything else is a result.
                string result = WaitFor(Resource.Id.textView2, t => t != "Scanning Finger");
                // Gives up after 10 seconds, so a reader that stays busy fails the assert instead
                // of looping forever.
                if (result != InUse || waited.Elapsed.TotalSeconds > 10)
                {
                    return result;
                }
            }
        }

        /// <summary>
        /// Clicks Get Information and gives the current records, once the counts are whole.
        /// </summary>
        int Records()
        {
            Click(Resource.Id.button1);
            // The text is read straight after the click, so Get Information must update textView1
            // within the click itself.
            Match counts = Regex.Match(Text(Resource.Id.textView1),
                @"^Success - Fingers per Record: 2   Max Records:5000   Current Records: (\d+)   Free Records: (\d+)$");
            Assert.True(counts.Success, Text(Resource.Id.textView1));
            // For example, 3 current and 4997 free records pass this check.
            Assert.Equal(5000, int.Parse(counts.Groups[1].Value) + int.Parse(counts.Groups[2].Value));
            return int.Parse(counts.Groups[1].Value);
        }

        /// <summary>
        /// Places a finger on the sensor: ridges at the angle given, with as much noise as asked.
        /// </summary>
        static void Place(double angle, int noise = 0)
        {
            // Seed 1 makes the noise the same on every run.
            Random random = new Random(1);
            byte[] pixels = new byte[64 * 64];
            for (int i = 0; i < pixels.Length; i++)
            {
                // Pixel i sits at column i % 64 and row i / 64; along projects it on the angle, so
                // angle 0 gives ridges that vary across columns and π/2 ridges that vary down
                // rows.
                double along = i % 64 * Math.Cos(angle) + i / 64 * Math.Sin(angle);
                // Before noise the value spans 28 to 228, with a period of about 25 pixels; Next's
                // upper bound is exclusive, so noise stays within ±noise, and noise 0 adds
                // nothing.
                pixels[i] = (byte)Math.Clamp(128 + 100 * Math.Sin(along / 4) + random.Next(-noise, noise + 1), 0, 255);
            }
            // Binary PGM: a header giving width, height and maximum value, then the raw bytes.
            File.WriteAllBytes(Finger, [.. "P5 64 64 255\n"u8, .. pixels]);
        }

        [Fact]
        public void Start_then_get_information_shows_the_counts_of_database_0()
        {
            Start();

            Records();
        }

        [Fact]
        public void Start_without_a_sensor_shows_the_initialise_failure()
        {
            // With no finger file set, startup cannot connect to the sensor.
            Environment.SetEnvironmentVariable("SENSOR_FINGER", null);

            Start();

            Assert.Equal("Initialise failure - rebooting - " + ErrorCodes.MorphoErrorCom + " Connection Error - Could not connect to sensor",
                Text(Resource.Id.textView_sensorfeedback));
        }

        [Fact]
        public void Verify_finger_never_enrolled_shows_no_hit()
        {
            Start();
            Place(Math.PI / 2);

            Assert.Equal(NoHit, Verify());
        }

        [Fact]
        public void Record_finger_enrols_it_under_a_new_id()
        {
            Start();
            int before = Records();
            Place(0);

            Click(Resource.Id.button3);

            Assert.Matches(@"^Finger Print Captured with Quality:\d+$", WaitFor(Resource.Id.textView3, t => t != "Recording finger"));
            // The same angle with noise must still match the enrolled finger.
            Place(0, noise: 20);
            // The id is the new record count followed by four digits.
            Assert.Matches("^user found - id:" + (before + 1) + @"\d{4}$", Verify());
            Assert.Equal(before + 1, Records());
            // Ridges at right angles to the enrolled ones must not match.
            Place(Math.PI / 2);
            Assert.Equal(NoHit, Verify());
        }

        [Fact]
        public void Verify_while_an_identify_waits_for_its_finger_shows_device_in_use()
        {
            Start();
            // No finger is placed, so this identify waits, and the second click finds the reader
            // busy.
            Click(Resource.Id.button2);

            Click(Resource.Id.button2);

            Assert.Equal(InUse, Text(Resource.Id.textView2));
            Place(Math.PI / 2);
            // Once a finger appears, the waiting identify finishes and replaces the busy text.
            Assert.Equal(NoHit, WaitFor(Resource.Id.textView2, t => t != InUse));
            Assert.Equal(NoHit, Verify());
        }

        [Fact]
        public void Soft_reset_drops_the_connection_until_a_failed_verify_reopens_it()
        {
            Start();
            Place(Math.PI / 2);

            Click(Resource.Id.button4);

            Click(Resource.Id.button1);
            Assert.Equal(ConnectionError, Text(Resource.Id.textView1));
            Click(Resource.Id.button3);
            // A check against null waits for the view to get any text at all.
            Assert.Equal("Error - Code: " + ErrorCodes.MorphoErrorCom, WaitFor(Resource.Id.textView_sensorquality, t => t != null));
            Assert.Equal(ConnectionError, Verify());
            // The failed verify reopened the connection, so the next one reaches the sensor.
            Assert.Equal(NoHit, Verify());
        }

        [Fact]
        public void Pause_then_resume_builds_a_reader_that_works()
        {
            Start();

            // Pause and resume run in one main-thread call, with nothing in between.
            host.RunOnMainSync(() =>
            {
                host.CallActivityOnPause(activity);
                host.CallActivityOnResume(activity);
            });

            Records();
        }
    }
}
