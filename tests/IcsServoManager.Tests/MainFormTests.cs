/*
 * Checks MainForm with no servo attached. It covers the window width in each mode, how the numeric
 * box and the bar drive the settings, how the radio buttons and checkboxes combine into the flag,
 * and the order of port names.
 */
using System;
using System.Windows.Forms;
using IcsServoManager;
using Xunit;

namespace IcsServoManager.Tests
{
    public class MainFormTests
    {
        [Fact]
        public void WorksModeShowsTheSecondColumn()
        {
            using (MainForm form = new MainForm())
                Assert.Equal(428, form.Width);
            // IsWorksMode is static, so the finally resets it; otherwise later tests in the same
            // process would build the wider form.
            MainForm.IsWorksMode = true;
            try
            {
                using (MainForm form = new MainForm())
                    Assert.Equal(856, form.Width);
            }
            finally
            {
                MainForm.IsWorksMode = false;
            }
        }

        [Fact]
        public void BarAndNumericBoxMoveTheSettingOnceAndPositionClamps()
        {
            using (MainForm form = new MainForm())
            {
                LabelTrackBar speed = form.Get<LabelTrackBar>("speedTrackBar");
                speed.Get<NumericUpDown>("numericUpDown").Value = 100;
                Assert.Equal(100u, speed.Position);
                Assert.Equal(100, form.Rsx().Speed);

                int changes = 0;
                // The handler is attached after the numeric change, so changes counts only the
                // scroll, and exactly one event is expected for it.
                speed.PositionChange += (sender, e) => changes++;
                TrackBar bar = speed.Get<TrackBar>("trackBar");
                bar.Value = 30;
                bar.Call("OnScroll", EventArgs.Empty);
                Assert.Equal(1, changes);
                Assert.Equal(30, form.Rsx().Speed);

                LabelTrackBar deadBand = form.Get<LabelTrackBar>("dbandTrackBar");
                // Position is clamped to the bar's range: 9 comes back as 5, the top here, and
                // once Minimum is raised to 2, setting 0 comes back as 2.
                deadBand.Position = 9;
                Assert.Equal(5u, deadBand.Position);
                deadBand.Minimum = 2;
                deadBand.Position = 0;
                Assert.Equal(2u, deadBand.Position);
            }
        }

        [Fact]
        public void ReverseAndFrequencyBuildTheFlag()
        {
            using (MainForm form = new MainForm())
            {
                MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
                form.Get<RadioButton>("revOnRadioButton").Checked = true;
                form.Get<CheckBox>("freq2CheckBox").Checked = true;
                // Setting Checked is followed by calling the click handler, which builds the flag
                // from the controls' states: reverse on with frequency 2 gives 0x05, and reverse
                // off with frequency 1 gives 0x02.
                form.Call("reverseRadioButton_MouseClick", form, click);
                Assert.Equal(0x05, form.Rsx().Flag);

                form.Get<RadioButton>("revOffRadioButton").Checked = true;
                form.Get<CheckBox>("freq1CheckBox").Checked = true;
                form.Get<CheckBox>("freq2CheckBox").Checked = false;
                form.Call("reverseRadioButton_MouseClick", form, click);
                Assert.Equal(0x02, form.Rsx().Flag);
            }
        }

        [Fact]
        public void PortNamesSortByLengthFirst()
        {
            string[] ports = { "COM10", "COM2", "COM1" };
            // The comparer puts shorter names first, so COM10 lands after COM2 rather than between
            // COM1 and COM2.
            Array.Sort(ports, new IcsServoManager.StringComparer());
            Assert.Equal(new[] { "COM1", "COM2", "COM10" }, ports);
        }
    }
}
