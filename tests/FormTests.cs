/*
 * Form-level checks of startup, the About box, link handling and log clearing. Each test builds a
 * fresh FormDriver, which sets up its own folders and registry key and removes them on dispose.
 * Controls are looked up by name and clicked directly. Modal dialogs are answered by the driver's
 * timer, so each test can read its result right after the call.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace UpdaterTests
{
    public class FormTests
    {
        [Fact]
        public void Start_without_the_SDK_shows_the_hints()
        {
            // With the registry key deleted, the form finds no SDK folder, so both path boxes keep
            // their hint text.
            using (var driver = new FormDriver(false))
            {
                driver.Show();
                Assert.StartsWith("Select TinyBooter file", driver.Control<TextBox>("tb_tinybooter").Text);
                Assert.StartsWith("Select Firmware files", driver.Control<TextBox>("tb_firmware").Text);
            }
        }

        [Fact]
        public void Start_with_the_SDK_fills_the_image_and_the_firmware_list()
        {
            using (var driver = new FormDriver(true))
            {
                driver.Show();
                Assert.EndsWith("G120_TinyBooter.RENVABEX", driver.Control<TextBox>("tb_tinybooter").Text);
                // Column 1 of each row holds a full path, so only file names are compared, and
                // they are sorted first so that the list's own order does not matter.
                var files = driver.Control<ListView>("listViewFiles").Items.Cast<ListViewItem>().Select(i => Path.GetFileName(i.SubItems[1].Text)).OrderBy(f => f);
                Assert.Equal(new[] { "Config.hex", "Firmware.hex", "Firmware2.hex" }, files);
            }
        }

        [Fact]
        public void About_opens_and_closes()
        {
            using (var driver = new FormDriver(false))
            {
                driver.Show();
                // The About box is modal, so this click returns only after the driver's timer,
                // ticking inside the dialog's loop, has pressed OK and stored the title and label
                // text in Messages.
                driver.Menu("aboutEMXUpdaterToolStripMenuItem");
                Assert.Contains("About G120 Updater: G120 Updater version 1.0.0", driver.Messages);
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f.Visible && f.Modal);
            }
        }

        [Fact]
        public void The_help_link_and_links_in_the_log_open_the_browser()
        {
            using (var driver = new FormDriver(false))
            {
                string browser = Path.Combine(driver.Work, "browser");
                Directory.CreateDirectory(browser);
                string opened = Path.Combine(browser, "opened");
                // The shell script appends its first argument to the opened file, one line per
                // launch, so the number of lines counts how many links were opened.
                File.WriteAllText(Path.Combine(browser, "IExplore.exe"), "#!/bin/sh\necho \"$1\" >> " + opened + "\n");
                Process("chmod", "+x " + Path.Combine(browser, "IExplore.exe"));
                string path = Environment.GetEnvironmentVariable("PATH");
                // Prepending the folder makes this script the one found on PATH; the finally block
                // restores PATH so later tests, which never run in parallel, see the usual search
                // path.
                Environment.SetEnvironmentVariable("PATH", browser + ":" + path);
                try
                {
                    driver.Show();
                    LinkLabel link = driver.Control<LinkLabel>("linkLabel1");
                    // LinkClicked can only be raised through the protected OnLinkClicked method,
                    // so Raise calls it by reflection with a hand-built event argument.
                    Raise(link, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(link.Links[0]));
                    Raise(driver.Control<RichTextBox>("richTextBoxOutput"), "OnLinkClicked", new LinkClickedEventArgs("http://wiki.example/log"));
                    driver.Pump(() => File.Exists(opened) && File.ReadAllLines(opened).Length == 2, 10);
                }
                finally
                {
                    Environment.SetEnvironmentVariable("PATH", path);
                }
                // The two launches are separate processes appending to one file, so their lines
                // can land in either order and are sorted before comparing.
                Assert.Equal(new[] { "http://wiki.example/index.php?title=Firmware_Update", "http://wiki.example/log" }, File.ReadAllLines(opened).OrderBy(a => a));
            }
        }

        [Fact]
        public void Clear_empties_the_log()
        {
            using (var driver = new FormDriver(false))
            {
                driver.Show();
                // The ping runs first so that the log is not simply left at its starting state,
                // and after the clear the log holds only its header line.
                driver.Menu("pingToolStripMenuItem");
                driver.Click("button1");
                Assert.Equal("-- Log --", driver.Log);
            }
        }

        private static void Raise(Control control, string method, EventArgs e)
        {
            // GetMethod looks on the control's runtime type; if no such method is found it returns
            // null, and the Invoke call then throws.
            control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        private static void Process(string file, string arguments)
        {
            // Waiting for exit matters: chmod must finish before the script can be run.
            System.Diagnostics.Process.Start(file, arguments).WaitForExit();
        }
    }
}
