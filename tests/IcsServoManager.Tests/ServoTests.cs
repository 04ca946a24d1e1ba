/*
 * Drives MainForm end to end against a servo process that serves /dev/ttyUSB0. Each test starts a
 * fresh process, connects by choosing that port in the COM drop-down, and then checks what is
 * read, written, confirmed or reported. Message boxes raised along the way are answered through
 * Dialogs, and their text is asserted. Values written stay in the process across two forms within
 * one test, but never across tests, because every test restarts the process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using IcsServoManager;
using Xunit;

namespace IcsServoManager.Tests
{
    // Runs MainForm against the servo stand-in (stubs/servo, named by SERVO_STANDIN), with the
    // ioctl shim preloaded and Mono's registry in stubs/registry, as stubs/run sets them.
    public class ServoTests : IDisposable
    {
        const string Port = "/dev/ttyUSB0";
        /// <summary>
        /// The table a freshly started servo returns. Tests compare RomData against it to show that
        /// an action changed nothing on the form's copy.
        /// </summary>
        static readonly byte[] RomDefaults =
            { 0x5a, 0x19, 0x7f, 0x06, 0x04, 0x19, 0xfa, 0xb7, 0xe6, 0x65, 0xe6, 0x65, 0x01, 0x06, 0x50, 0x80 };

        readonly Process servo;

        public ServoTests()
        {
            // xUnit creates a new instance per test, so each test gets its own process; the
            // program path comes from SERVO_STANDIN and receives the port path as its only
            // argument.
            servo = Process.Start(new ProcessStartInfo(Environment.GetEnvironmentVariable("SERVO_STANDIN"), Port)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            // Waits for the process's first output line, so no form touches the port before the
            // process is ready.
            servo.StandardOutput.ReadLine();
        }

        public void Dispose()
        {
            // Killing and waiting frees the port, and the file at Port is removed so the next
            // test's process starts without it.
            servo.Kill();
            servo.WaitForExit();
            File.Delete(Port);
        }

        // Opens the COM drop-down and chooses the item that names the stand-in's port.
        static List<string> Connect(MainForm form, DialogResult answer = DialogResult.OK)
        {
            ToolStripComboBox box = form.Get<ToolStripComboBox>("comSelectBox");
            // The DropDown handler fills the list; selecting the item then connects and reads, and
            // any box raised meanwhile gets answer.
            form.Call("comSelectBox_DropDown", box, EventArgs.Empty);
            // Single throws if no item, or more than one, contains the port path, which fails the
            // test early.
            return Dialogs.Answer(answer, () => box.SelectedItem = box.Items.Cast<string>().Single(i => i.Contains(Port)));
        }

        static MainForm Connected()
        {
            MainForm form = new MainForm();
            // An empty list means connecting and reading raised no message box.
            Assert.Empty(Connect(form));
            return form;
        }

        [Fact]
        public void ChoosingThePortReadsTheServo()
        {
            using (MainForm form = Connected())
            {
                Assert.Equal(RomDefaults, form.Rsx().RomData);
                Assert.Equal(127u, form.Get<LabelTrackBar>("speedTrackBar").Position);
                Assert.Equal(0xE665u, form.Get<LabelTrackBar>("balanceHTrackBar").Position);
                Assert.Equal(0, form.Get<ComboBox>("modelSelectBox").SelectedIndex);
                Assert.True(form.Get<Button>("writeButton").Enabled);
            }
        }

        [Fact]
        public void WriteChangesTheServosTable()
        {
            using (MainForm form = Connected())
            {
                form.Get<LabelTrackBar>("speedTrackBar").Get<NumericUpDown>("numericUpDown").Value = 60;
                form.Get<LabelTrackBar>("punchTrackBar").Get<NumericUpDown>("numericUpDown").Value = 20;
                Assert.Equal(new[] { "Writing is complete." },
                    Dialogs.Answer(DialogResult.OK, () => form.Call("writeButton_Click", form, EventArgs.Empty)));
            }
            // A second form reconnects and reads back, so 60 and 20 must have reached the servo,
            // while index 0 still holds its default.
            using (MainForm form = Connected())
            {
                Assert.Equal(60, form.Rsx().Speed);
                Assert.Equal(20, form.Rsx().Punch);
                Assert.Equal(RomDefaults[0], form.Rsx()[0]);
            }
        }

        [Fact]
        public void ModelSelectChangesTheModelOnlyWhenConfirmed()
        {
            using (MainForm form = Connected())
            {
                ComboBox model = form.Get<ComboBox>("modelSelectBox");
                // After OK the form's RomData still equals the defaults, yet the reconnect at the
                // end reads model index 2, so the change reaches the servo.
                Assert.Contains("Do you change model number?", Dialogs.Answer(DialogResult.OK, () => model.SelectedIndex = 2));
                Assert.Equal(RomDefaults, form.Rsx().RomData);

                // Answering Cancel leaves the selection at 2 rather than 4.
                Dialogs.Answer(DialogResult.Cancel, () => model.SelectedIndex = 4);
                Assert.Equal(2, model.SelectedIndex);
            }
            using (MainForm form = Connected())
                Assert.Equal(2, form.Get<ComboBox>("modelSelectBox").SelectedIndex);
        }

        [Fact]
        public void DeviceNameAndPlainPortNameBothOpenThePort()
        {
            // ManagedDevices maps display names to device paths from the registry; an unknown
            // RegStartKey gives an empty map, not an exception.
            Dictionary<string, string> devices = new ManagedDevices().GetComportDeviceNames();
            Assert.Equal(Port, devices["USB Serial Port (" + Port + ")"]);
            Assert.Empty(new ManagedDevices { RegStartKey = @"SYSTEM\CurrentControlSet\Enum\NoSuchBus" }.GetComportDeviceNames());

            using (MainForm form = new MainForm())
            {
                ToolStripComboBox box = form.Get<ToolStripComboBox>("comSelectBox");
                // With the list filled by AssignComPort, the bare path can be chosen instead of a
                // display name, and the port still opens and reads.
                form.Call("AssignComPort");
                Assert.Empty(Dialogs.Answer(DialogResult.OK, () => box.SelectedItem = Port));
                Assert.True(form.Get<SerialPort>("serialPort").IsOpen);
                Assert.Equal(RomDefaults, form.Rsx().RomData);
            }
        }

        [Fact]
        public void SilentServoFailsTheReadAndDisconnectClosesThePort()
        {
            // SIGSTOP freezes the servo process, so it never answers even though the port can
            // still be opened.
            Process.Start("kill", "-STOP " + servo.Id).WaitForExit();
            using (MainForm form = new MainForm())
            {
                Assert.Equal(new[] { "Could not read data." }, Connect(form));
                Assert.False(form.Get<Button>("writeButton").Enabled);

                SerialPort port = form.Get<SerialPort>("serialPort");
                // A failed read leaves the port open with writing disabled.
                Assert.True(port.IsOpen);
                ToolStripComboBox box = form.Get<ToolStripComboBox>("comSelectBox");
                // Choosing index 0 disconnects and closes the port; the message is matched
                // exactly.
                Assert.Equal(new[] { "Comport is diconnected.  Please select again" },
                    Dialogs.Answer(DialogResult.OK, () => box.SelectedIndex = 0));
                Assert.False(port.IsOpen);
            }
        }

        [Fact]
        public void AfterAReadLoadFollowsTheOverwriteBox()
        {
            string path = Path.GetTempFileName();
            // Plain \n line endings are used here, so Load must accept them as well as \r\n.
            File.WriteAllText(path, "[RSx]\nLIML=1000\nLIMR=2000\nOFST=77\n");
            try
            {
                using (MainForm form = new MainForm())
                {
                    form.Get<CheckBox>("overWriteCheckBox").Checked = true;
                    // The click handler is called after setting Checked so the form applies the
                    // overwrite setting before connecting.
                    form.Call("overWriteCheckBox_Click", form, EventArgs.Empty);
                    Assert.Empty(Connect(form));
                    Assert.True(form.Rsx().Load(path));
                    Assert.Equal(1000u, form.Rsx().BalanceHigh);

                    // A read replaces the loaded balance with the servo's 0xE665; the second Load
                    // still takes the file's values, so the read did not turn overwrite off.
                    Dialogs.Answer(DialogResult.OK, () => form.Call("readButton_Click", form, EventArgs.Empty));
                    Assert.Equal(0xE665u, form.Rsx().BalanceHigh);
                    Assert.True(form.Rsx().Load(path));
                    Assert.Equal(new uint[] { 1000, 2000, 77 },
                        new uint[] { form.Rsx().BalanceHigh, form.Rsx().BalanceLow, form.Rsx().Offset });
                }
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
