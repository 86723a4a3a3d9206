using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using D224.Stubs;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace D224.Tests
{
    /// <summary>
    /// Runs the program once, as its user starts it, pointed at the device stand-in's first address.
    /// </summary>
    public class RunningProgram : IDisposable
    {
        public const int Port = 9426;
        public const string Password = "123456";
        public readonly Thread Ui;

        public RunningProgram()
        {
            Ui = new Thread(() => typeof(BaseFrm).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "127.0.0.2", Port.ToString() } }));
            Ui.SetApartmentState(ApartmentState.STA);
            Ui.Start();
            // Waits up to 20 s for the main form to be shown with a handle, because BeginInvoke on
            // it needs that handle.
            SpinWait.SpinUntil(() => BaseFrm.m_main.Visible && BaseFrm.m_main.IsHandleCreated, 20000);
        }

        public static T Find<T>(Form form, string name) where T : Control
        {
            // Searches child controls recursively; Single throws unless exactly one control has
            // the name.
            return (T)form.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Runs the action on the window's thread from its message loop (a timer's tick), as a
        /// user's click runs; Mono hangs hiding a window from inside an Invoke callback.
        /// </summary>
        public static void OnUi(Action action)
        {
            Exception error = null;
            ManualResetEvent done = new ManualResetEvent(false);
            // BeginInvoke only queues the lambda; the timer it starts fires from the message loop
            // and is disposed on its first tick, so the action runs once.
            BaseFrm.m_main.BeginInvoke(new MethodInvoker(() =>
            {
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 1 };
                timer.Tick += (s, e) =>
                {
                    timer.Dispose();
                    try { action(); }
                    catch (Exception ex) { error = ex; }
                    done.Set();
                };
                timer.Start();
            }));
            // The exception caught on the UI thread is rethrown here so a failing assert there
            // fails the test, and 20 s without a tick fails it too.
            Assert.True(done.WaitOne(20000));
            if (error != null) throw error;
        }

        public void Dispose()
        {
            // The start test may already have closed the window and ended the thread, so Close is
            // sent only while the thread lives.
            if (Ui.IsAlive)
            {
                OnUi(BaseFrm.m_main.Close);
            }
        }
    }

    /// <summary>Runs a class's tests in the order of their names.</summary>
    public class ByName : ITestCaseOrderer
    {
        public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> testCases) where T : ITestCase
        {
            // Ordering by name puts Start_ShowsMainFrmCentred_AndClosingItEndsTheRun after every
            // test that still needs the window, and runs Login before both Search tests.
            return testCases.OrderBy(t => t.TestMethod.Method.Name);
        }
    }

    [TestCaseOrderer("D224.Tests.ByName", "D224.Tests")]
    public class ProgramTests : IClassFixture<RunningProgram>
    {
        private readonly RunningProgram m_program;

        public ProgramTests(RunningProgram program)
        {
            m_program = program;
        }

        /// <summary>
        /// The asserts after Search expect the search to be finished by the time the click returns.
        /// </summary>
        private static DataGridView Search()
        {
            DataGridView grid = null;
            RunningProgram.OnUi(() =>
            {
                RunningProgram.Find<Button>(BaseFrm.m_main, "btnSearch").PerformClick();
                grid = RunningProgram.Find<DataGridView>(BaseFrm.m_main, "dgvDevice");
            });
            return grid;
        }

        [Fact]
        public void Language_English_GivesLandFrmItsEnglishTexts()
        {
            Form land = null;
            RunningProgram.OnUi(() =>
            {
                // Index 1 is expected to select English; the Login click opens LandFrm, which is
                // then found by name among the open forms.
                RunningProgram.Find<ComboBox>(BaseFrm.m_main, "cmbLanguage").SelectedIndex = 1;
                RunningProgram.Find<Button>(BaseFrm.m_main, "btnLogin").PerformClick();
                land = Application.OpenForms["LandFrm"];
            });
            try
            {
                Assert.Equal(LanguageStyte.Enlish, MainFrm.m_languageSelect);
                Assert.Equal("PassWord:", RunningProgram.Find<Label>(land, "label2").Text);
                Assert.Equal("OK", RunningProgram.Find<Button>(land, "btnLandOK").Text);
                Assert.Equal("Cancle", RunningProgram.Find<Button>(land, "btnLandCancel").Text);
                Assert.Equal("Search", RunningProgram.Find<Button>(BaseFrm.m_main, "btnSearch").Text);
            }
            finally
            {
                // Cancel closes LandFrm, and index 0 restores the first language because the login
                // test later expects its Chinese messages.
                RunningProgram.OnUi(() =>
                {
                    RunningProgram.Find<Button>(land, "btnLandCancel").PerformClick();
                    RunningProgram.Find<ComboBox>(BaseFrm.m_main, "cmbLanguage").SelectedIndex = 0;
                });
            }
        }

        /// <summary>
        /// Types the password into LandFrm and clicks OK; the message box it shows is read and
        /// closed by its OK button from a timer's tick, as its user would.
        /// </summary>
        private static string LandOK(Form land, string password)
        {
            string shown = null;
            RunningProgram.OnUi(() =>
            {
                // The timer starts before OK is clicked because the message box is modal:
                // PerformClick does not return until the box closes, and the 50 ms ticks run
                // inside the box's loop to find, read and close it.
                System.Windows.Forms.Timer user = new System.Windows.Forms.Timer { Interval = 50 };
                user.Tick += (s, e) =>
                {
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                    if (box == null) return;
                    user.Dispose();
                    // Mono's message box draws its text; it hands it to screen readers as UIAMessage.
                    shown = (string)box.GetType().GetProperty("UIAMessage", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box, null);
                    box.Controls.OfType<Button>().Single().PerformClick();
                };
                user.Start();
                RunningProgram.Find<TextBox>(land, "testLandPassword").Text = password;
                RunningProgram.Find<Button>(land, "btnLandOK").PerformClick();
            });
            return shown;
        }

        [Fact]
        public void Login_SecondDevice_WrongPasswordIsRefused_RightOneLands()
        {
            DeviceStandIn devices = new DeviceStandIn(RunningProgram.Port, RunningProgram.Password, "127.0.0.2", "127.0.0.3");
            devices.Start();
            try
            {
                DataGridView grid = Search();
                Form land = null;
                RunningProgram.OnUi(() =>
                {
                    grid.CurrentCell = grid.Rows[1].Cells[0];
                    RunningProgram.Find<Button>(BaseFrm.m_main, "btnLogin").PerformClick();
                    land = Application.OpenForms["LandFrm"];
                });
                Assert.Equal("127.0.0.3:9426", MainFrm.strCurDevice);
                // A wrong password leaves m_bSuccessLand false and LandFrm shown; the right one
                // sets the flag and hides the form.
                Assert.Equal("密码错误！", LandOK(land, "654321"));
                Assert.False(MainFrm.m_bSuccessLand);
                Assert.True(land.Visible);
                Assert.Equal("成功登陆！", LandOK(land, RunningProgram.Password));
                Assert.True(MainFrm.m_bSuccessLand);
                Assert.False(land.Visible);
            }
            finally
            {
                // Stop runs even on failure, so the next search test finds no device answering.
                devices.Stop();
            }
        }

        [Fact]
        public void Search_NoDeviceAnswering_ListsNone()
        {
            DataGridView grid = Search();
            Assert.Empty(MainFrm.DictCOMBroadReply);
            Assert.Equal(0, grid.Rows.Count);
        }

        [Fact]
        public void Search_TwoDevices_ListsOneRowEach()
        {
            DeviceStandIn devices = new DeviceStandIn(RunningProgram.Port, RunningProgram.Password, "127.0.0.2", "127.0.0.3");
            devices.Start();
            try
            {
                DataGridView grid = Search();
                Assert.Equal(new[] { "127.0.0.2:9426", "127.0.0.3:9426" }, MainFrm.DictCOMBroadReply.Keys);
                Assert.Equal(new[] { "127.0.0.2:9426", "127.0.0.3:9426" }, MainFrm.DictCOMInfo.Keys);
                Assert.Equal(2, grid.Rows.Count);
                Assert.Equal(new object[] { "127.0.0.3:9426", "D224-SIM", "Board2", "V1.0.2" },
                    grid.Rows[1].Cells.Cast<DataGridViewCell>().Select(c => c.Value));
                Assert.Equal("Board1", new string(MainFrm.DictCOMBroadReply["127.0.0.2:9426"].dev_name).Trim('\0'));
                // Selecting a grid row on the UI thread is what sets strCurDevice.
                RunningProgram.OnUi(() => grid.CurrentCell = grid.Rows[1].Cells[0]);
                Assert.Equal("127.0.0.3:9426", MainFrm.strCurDevice);
            }
            finally
            {
                devices.Stop();
            }
        }

        [Fact]
        public void Start_ShowsMainFrmCentred_AndClosingItEndsTheRun()
        {
            Assert.True(BaseFrm.m_main.Visible);
            Assert.Equal(FormStartPosition.CenterScreen, BaseFrm.m_main.StartPosition);
            Form baseFrm = null;
            RunningProgram.OnUi(() => baseFrm = Application.OpenForms["BaseFrm"]);
            // BaseFrm stays open but hidden. Closing the main form ends the entry point within the
            // 10 s Join, and BaseFrm is disposed by then.
            Assert.False(baseFrm.Visible);
            RunningProgram.OnUi(BaseFrm.m_main.Close);
            Assert.True(m_program.Ui.Join(10000));
            Assert.True(baseFrm.IsDisposed);
        }
    }
}
