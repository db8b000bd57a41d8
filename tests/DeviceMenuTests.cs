using System.IO;
using Xunit;

namespace UpdaterTests
{
    public class DeviceMenuTests
    {
        [Fact]
        public void Ping_tells_TinyBooter_with_its_monitor_info_from_TinyCLR()
        {
            using (var driver = new FormDriver(false))
            {
                string board = driver.UsbBoard("board1");
                driver.Show();
                driver.Menu("pingToolStripMenuItem");
                Assert.Contains("Connecting... TinyBooter", driver.Log);
                Assert.Contains("TinyBooter version: 4.2.11.0", driver.Log);

                File.WriteAllText(Path.Combine(board, "clr"), "");
                driver.Click("button1");
                driver.Menu("pingToolStripMenuItem");
                Assert.Contains("Connecting... TinyCLR", driver.Log);
                Assert.DoesNotContain("TinyBooter version", driver.Log);
            }
        }

        [Fact]
        public void Get_Firmware_version_reports_the_running_firmware()
        {
            using (var driver = new FormDriver(false))
            {
                string board = driver.UsbBoard("board1");
                File.WriteAllText(Path.Combine(board, "Firmware.bin"), "TinyCLR 4.2.11.1");
                File.WriteAllText(Path.Combine(board, "clr"), "");
                driver.Show();
                driver.Menu("toolStripMenuItem2");
                Assert.Contains("Firmware Version: 4.2.11.1", driver.Log);
            }
        }

        [Fact]
        public void Erase_my_application_deletes_the_deployment()
        {
            using (var driver = new FormDriver(false))
            {
                string board = driver.UsbBoard("board1");
                File.WriteAllText(Path.Combine(board, "Deployment.bin"), "application");
                driver.Show();
                driver.Menu("eraseMyApplicationToolStripMenuItem");
                driver.WaitForWorker(10);

                Assert.Contains("The managed application will be deleted. Are you sure you want to continue?", driver.Messages);
                Assert.False(File.Exists(Path.Combine(board, "Deployment.bin")));
                Assert.Contains("Done!", driver.Log);
            }
        }

        [Fact]
        public void Device_menu_with_no_board_or_two_boards()
        {
            using (var driver = new FormDriver(false))
            {
                driver.Show();
                driver.Menu("toolStripMenuItem2");
                Assert.Contains("No response from device", driver.Log);

                driver.UsbBoard("board1");
                driver.UsbBoard("board2");
                driver.Click("button1");
                driver.Menu("pingToolStripMenuItem");
                Assert.Contains("Detected more than one device", driver.Log);
                Assert.DoesNotContain("No response from device", driver.Log);
            }
        }
    }
}
