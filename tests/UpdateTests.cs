/*
 * End-to-end runs of the Update button. Boards are either board processes in boot-loader mode,
 * each announced by a serial file, or USB folders that already hold a TinyBooter image. Results
 * come from the log text, the captured message boxes, the files a board writes into its folder,
 * and Program's exit code. The driver sets that exit code to 1 on construction, so a 0 shows that
 * an update completed. WaitForWorker fails the test with the log attached if the worker thread
 * outlives its timeout.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace UpdaterTests
{
    public class UpdateTests
    {
        [Fact]
        public void Update_loads_TinyBooter_through_the_boot_loader_then_deploys_the_firmware()
        {
            using (var driver = new FormDriver(true))
            {
                // The board is started before the form and waited for until its serial file
                // exists, so it is already plugged in when Update is pressed.
                string board = driver.StartBoard("board1");
                driver.Show();
                driver.Control<CheckBox>("checkBoxGadgeteer").Checked = true;
                driver.Click("buttonUpdate");
                driver.WaitForWorker(60);

                byte[] image = File.ReadAllBytes(Path.Combine(board, "TinyBooter.bin"));
                Assert.Equal(FormDriver.TinyBooterImage, image.Take(FormDriver.TinyBooterImage.Length));
                // XModem sends 1024-byte blocks, so the 3000-byte image goes as three blocks, 3072
                // bytes in all. The last 72 bytes are padding of 0x1A, and that padding is checked
                // here.
                Assert.All(image.Skip(FormDriver.TinyBooterImage.Length), b => Assert.Equal(0x1A, b));
                // The board removes its serial file once it leaves boot-loader mode.
                Assert.False(File.Exists(Path.Combine(board, "serial")));
                Assert.Contains("RENVABEX Bootloader Version: 1.0", driver.Log);
                Assert.Contains("Erased 30 sectors", driver.Log);
                Assert.Contains("TinyBooter updated sucessfully. Version number: 4.2.11.0", driver.Log);
                Assert.Contains("Firmware updated sucessfully. Version number: 4.2.11.1", driver.Log);
                Assert.Contains("Updating TinyBooter and Firmware is complete!", driver.Log);
                // The Gadgeteer box, ticked above, shows up as the USB name the board records.
                Assert.Equal("Gadgeteer", File.ReadAllText(Path.Combine(board, "UsbName")));
                Assert.Equal(0, FormDriver.ExitCode);
            }
        }

        [Fact]
        public void Update_of_a_board_already_in_TinyBooter_skips_the_boot_loader()
        {
            using (var driver = new FormDriver(true))
            {
                string board = driver.UsbBoard("board1");
                driver.Show();
                driver.Click("buttonUpdate");
                driver.WaitForWorker(60);

                // The TinyBooter version box is answered with OK by default and its text kept in
                // Messages. No serial connection is made, so "Connecting to device" never reaches
                // the log.
                Assert.Contains(driver.Messages, m => m.StartsWith("Device is in TinyBooter mode. version: 4.2.11.0."));
                Assert.DoesNotContain("Connecting to device", driver.Log);
                Assert.True(File.Exists(Path.Combine(board, "Firmware2.bin")));
                Assert.Contains("Firmware updated sucessfully. Version number: 4.2.11.1", driver.Log);
                Assert.Equal(0, FormDriver.ExitCode);
            }
        }

        [Fact]
        public void Update_declined_in_TinyBooter_stops()
        {
            using (var driver = new FormDriver(true))
            {
                string board = driver.UsbBoard("board1");
                driver.Show();
                // The answerer peeks at the queue and only dequeues once a box has a button with
                // that text, so the first box gets OK and the next one gets Cancel.
                driver.Answers.Enqueue("OK");
                driver.Answers.Enqueue("Cancel");
                driver.Click("buttonUpdate");
                driver.WaitForWorker(5);

                Assert.Contains("Device is in TinyBooter mode version: 4.2.11.0", driver.Log);
                Assert.DoesNotContain("Device will be updated", driver.Log);
                Assert.False(File.Exists(Path.Combine(board, "Firmware.bin")));
            }
        }

        [Fact]
        public void Update_with_no_image_read_leaves_the_board_unerased()
        {
            using (var driver = new FormDriver(false))
            {
                string board = driver.StartBoard("board1");
                // A file already on the board shows whether an erase took place.
                File.WriteAllText(Path.Combine(board, "Firmware.bin"), "firmware");
                string image = Path.Combine(driver.Work, "typed.RENVABEX");
                File.WriteAllBytes(image, FormDriver.TinyBooterImage);
                driver.Show();
                // The path is typed into the box rather than chosen through a file dialog. The log
                // then shows the hint text, nothing is erased and Firmware.bin is still on the
                // board.
                driver.Control<TextBox>("tb_tinybooter").Text = image;
                driver.Click("buttonUpdate");
                driver.WaitForWorker(30);

                Assert.Contains("Select TinyBooter file", driver.Log);
                Assert.DoesNotContain("Erasing", driver.Log);
                Assert.True(File.Exists(Path.Combine(board, "Firmware.bin")));
            }
        }

        [Fact]
        public void Cancel_Update_stops_the_worker_before_the_firmware_is_deployed()
        {
            using (var driver = new FormDriver(true))
            {
                string board = driver.UsbBoard("board1");
                driver.Show();
                driver.Click("buttonUpdate");
                // Cancel is pressed while the worker is running. The warning box is answered OK,
                // the worker stops before Config.bin is written, and the exit code keeps the 1 set
                // by the driver.
                driver.Click("button2");
                driver.WaitForWorker(10);

                Assert.Contains("The device MAY NOT function correctly if the update process is aborted. Are you sure you want to continue? ", driver.Messages);
                Assert.Contains("Cancel!", driver.Log);
                Assert.False(File.Exists(Path.Combine(board, "Config.bin")));
                Assert.Equal(1, FormDriver.ExitCode);
            }
        }

        [Fact]
        public void Update_refuses_two_boards_in_boot_loader_mode()
        {
            using (var driver = new FormDriver(true))
            {
                driver.StartBoard("board1");
                driver.StartBoard("board2");
                driver.Show();
                // No pumping follows the click, so the check for two boot-loader boards runs
                // within the click itself.
                driver.Click("buttonUpdate");

                Assert.Contains("Detected more than one device", driver.Log);
                Assert.DoesNotContain("Can not connect", driver.Log);
                Assert.DoesNotContain("Device will be updated", driver.Log);
            }
        }

        [Fact]
        public void Update_with_a_board_that_never_answers_ends_in_the_error_line_and_closes_the_port()
        {
            using (var driver = new FormDriver(true))
            {
                // The serial file's first line has the form DeviceID=<port>, so cutting the prefix
                // leaves the port path.
                string port = File.ReadAllLines(Path.Combine(driver.StartBoard("board1"), "serial"))[0].Substring("DeviceID=".Length);
                // SIGSTOP freezes the board program, so it keeps its port open but sends no
                // replies.
                driver.StopBoards();
                driver.Show();
                driver.Click("buttonUpdate");

                Assert.Contains("Can not connect to the device!", driver.Log);
                Assert.DoesNotContain("Device will be updated", driver.Log);
                // find lists the entries in this process's file-descriptor folder that link to the
                // port; empty output means the form closed the port after the failed connect.
                var openPorts = new ProcessStartInfo("find", "/proc/" + Process.GetCurrentProcess().Id + "/fd -lname " + port) { UseShellExecute = false, RedirectStandardOutput = true };
                Assert.Equal("", Process.Start(openPorts).StandardOutput.ReadToEnd());
            }
        }

        [Fact]
        public void Update_logs_a_hex_file_with_a_bad_checksum_deploys_the_next_and_fails()
        {
            using (var driver = new FormDriver(true))
            {
                string config = Path.Combine(driver.Firmware, "Config.hex");
                string[] lines = File.ReadAllLines(config);
                // The last two hex digits of an S-record are its checksum. The sole data line of
                // Config.hex carries 36: the bytes 0B 08 00 00 00 and the six letters of CONFIG
                // sum to 0x1C9, and the complement of the low byte C9 is 36. Writing 00 breaks
                // that checksum.
                lines[0] = lines[0].Substring(0, lines[0].Length - 2) + "00";
                File.WriteAllLines(config, lines);
                string board = driver.UsbBoard("board1");
                driver.Show();
                driver.Click("buttonUpdate");
                driver.WaitForWorker(60);

                Assert.Matches("Config\\.hex\\s+\\.\\.\\. fail!", driver.Log);
                Assert.False(File.Exists(Path.Combine(board, "Config.bin")));
                Assert.True(File.Exists(Path.Combine(board, "Firmware.bin")));
                Assert.True(File.Exists(Path.Combine(board, "Firmware2.bin")));
                Assert.DoesNotContain("Updating TinyBooter and Firmware is complete", driver.Log);
                Assert.Equal(1, FormDriver.ExitCode);
            }
        }
    }
}
