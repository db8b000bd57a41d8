using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace UpdaterTests
{
    public class FileSelectionTests
    {
        [Fact]
        public void Select_TinyBooter_file_reads_the_chosen_image()
        {
            using (var driver = new FormDriver(true))
            {
                string image = Path.Combine(driver.Work, "Chosen.RENVABEX");
                byte[] chosen = FormDriver.TinyBooterImage.Reverse().ToArray();
                File.WriteAllBytes(image, chosen);
                driver.Show();
                driver.ChooseFiles(image);
                driver.Click("btLoadFile");

                Assert.Equal(image, driver.Control<TextBox>("tb_tinybooter").Text);
                Assert.Equal(chosen, typeof(G120_Updater.G120_Updater).GetField("_tinybooterData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(driver.Form));
            }
        }

        [Fact]
        public void Select_firmware_files_lists_each_hex_of_the_six_files()
        {
            using (var driver = new FormDriver(true))
            {
                driver.Show();
                driver.Control<ListView>("listViewFiles").Items.Clear();
                driver.ChooseFiles(new[] { "Config", "Firmware", "Firmware2" }.SelectMany(n => new[] { n + ".hex", n + ".sig" }).Select(f => Path.Combine(driver.Firmware, f)).ToArray());
                driver.Click("buttonBrowse");

                Assert.Empty(driver.Messages.Where(m => m.Contains("6 files")));
                var names = driver.Control<ListView>("listViewFiles").Items.Cast<ListViewItem>().Select(i => Path.GetFileName(i.SubItems[1].Text));
                Assert.Equal(new[] { "Config.hex", "Firmware.hex", "Firmware2.hex" }, names);
            }
        }

        [Fact]
        public void Cancelling_the_six_files_warning_leaves_nothing_to_deploy()
        {
            using (var driver = new FormDriver(true))
            {
                string board = driver.UsbBoard("board1");
                driver.Show();
                driver.ChooseFiles(Path.Combine(driver.Firmware, "Config.hex"), Path.Combine(driver.Firmware, "Config.sig"));
                driver.Answers.Enqueue("Cancel");
                driver.Click("buttonBrowse");

                Assert.Contains(driver.Messages, m => m.StartsWith("You have selected incorrect files. EMX firmware requires 6 files"));
                Assert.Empty(driver.Control<ListView>("listViewFiles").Items);
                driver.Click("buttonUpdate");
                driver.WaitForWorker(60);
                Assert.DoesNotContain("Deploying", driver.Log);
                Assert.False(File.Exists(Path.Combine(board, "Config.bin")));
            }
        }
    }
}
