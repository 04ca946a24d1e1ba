/*
 * Tests how RSx saves and loads .kpd settings files, which hold a single [section] giving the
 * model name followed by KEY=value lines. It also tests the form's drop-down of such files kept
 * beside the program. Each test instance works in its own temporary directory, which Dispose
 * deletes with its contents.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IcsServoManager;
using Xunit;

namespace IcsServoManager.Tests
{
    // RSx.Load reads through the kernel32 stand-in, stubs/libkernel32.so, given in LD_PRELOAD.
    public class SettingsFileTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public SettingsFileTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Writes text to a file of that name in the test directory and returns the full path.
        /// </summary>
        string Kpd(string name, string text)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void SaveThenLoadGivesBackEveryValue()
        {
            RSx saved = new RSx { ModelName = "Arm-7", ModelNumber = 0x30, OverWriteOffset = true };
            saved.BackupCharactor = 0x5a;
            // Indexes 1 to 15 get distinct values from i*13+1, 14 up to 196, so a key read into
            // the wrong slot breaks the equality below.
            for (int i = 1; i < 16; ++i)
                saved[i] = (byte)(i * 13 + 1);
            string path = Path.Combine(dir, "arm.kpd");
            Assert.True(saved.Save(path));

            // OverWriteOffset is set on the loading side so the saved balance and offset are taken
            // from the file too.
            RSx loaded = new RSx { OverWriteOffset = true };
            Assert.True(loaded.Load(path));
            Assert.Equal(saved.RomData, loaded.RomData);
            Assert.Equal("Arm-7", loaded.ModelName);
            Assert.Equal(0x30, loaded.ModelNumber);
        }

        [Fact]
        public void OverWriteOffsetDecidesWhetherBalanceAndOffsetAreTaken()
        {
            string path = Kpd("b.kpd", "[RSx]\r\nLIML=1000\r\nLIMR=2000\r\nOFST=77\r\n");
            RSx rsx = new RSx { BalanceHigh = 5, BalanceLow = 6, Offset = 9 };
            // With OverWriteOffset false, Load keeps the existing 5, 6 and 9 even though the file
            // has LIML, LIMR and OFST; once it is true, the file's values win.
            Assert.True(rsx.Load(path));
            Assert.Equal(new uint[] { 5, 6, 9 }, new uint[] { rsx.BalanceHigh, rsx.BalanceLow, rsx.Offset });

            rsx.OverWriteOffset = true;
            Assert.True(rsx.Load(path));
            Assert.Equal(new uint[] { 1000, 2000, 77 }, new uint[] { rsx.BalanceHigh, rsx.BalanceLow, rsx.Offset });
        }

        [Fact]
        public void MissingKeysTakeRomDefaultsAndBadFilesFail()
        {
            RSx rsx = new RSx { OverWriteOffset = true };
            // A comment line, a section name other than RSx and spaces around key and value are
            // all accepted; keys missing from the file take the same values a fresh servo reports.
            Assert.True(rsx.Load(Kpd("few.kpd", "; made by hand\n[Few]\n  SPED = 3\n")));
            Assert.Equal(3, rsx.Speed);
            Assert.Equal(0x19, rsx.Stretch1);
            Assert.Equal(0xE665u, rsx.BalanceHigh);
            Assert.Equal(0x80, rsx.Offset);

            // Two sections, a missing file and a file with no section each make Load return false.
            Assert.False(rsx.Load(Kpd("two.kpd", "[A]\nSPED=1\n[B]\nSPED=2\n")));
            Assert.False(rsx.Load(Path.Combine(dir, "missing.kpd")));
            Assert.False(rsx.Load(Kpd("none.kpd", "SPED=1\n")));
        }

        [Fact]
        public void FileDropDownListsAndLoadsTheKpdFilesBesideTheProgram()
        {
            string[] names = { "servo10", "servo2" };
            // The files go in the program's start folder, where the drop-down looks, and the
            // finally deletes them even if an assertion fails.
            string[] paths = names.Select(n => Path.Combine(Application.StartupPath, n + ".kpd")).ToArray();
            File.WriteAllText(paths[0], "[Ten]\nSPED=10\n");
            File.WriteAllText(paths[1], "[Two]\nSPED=2\n");
            try
            {
                using (MainForm form = new MainForm())
                {
                    ToolStripComboBox box = form.Get<ToolStripComboBox>("servoSelectBox");
                    form.Call("servoSelectBox_DropDown", box, EventArgs.Empty);
                    // Only the two names made here are compared, in list order; servo2 before
                    // servo10 shows the same length-first order as the port names.
                    Assert.Equal(new[] { "servo2", "servo10" }, box.Items.Cast<string>().Where(names.Contains));

                    // Selecting an entry loads that file into RSx and the trackbars without
                    // raising a message box.
                    Assert.Empty(Dialogs.Answer(DialogResult.OK, () => box.SelectedItem = "servo10"));
                    Assert.Equal("Ten", form.Rsx().ModelName);
                    Assert.Equal(10u, form.Get<LabelTrackBar>("speedTrackBar").Position);
                }
            }
            finally
            {
                foreach (string path in paths)
                    File.Delete(path);
            }
        }
    }
}
