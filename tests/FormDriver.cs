using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Updater = G120_Updater.G120_Updater;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace UpdaterTests
{
    /// <summary>
    /// Drives the real form: a board folder of its own, an SDK folder named by the registry key
    /// that Load reads (or none), the form shown and pumped, and each message box answered.
    /// </summary>
    public sealed class FormDriver : IDisposable
    {
        public const string SdkKey = "SOFTWARE\\Wow6432Node\\Microsoft\\.NETMicroFramework\\v4.2\\AssemblyFoldersEx\\RENVABEX Premium NETMF v4.2 SDK";
        public static readonly string Root = FindRoot();

        public readonly string Work = Path.Combine(Path.GetTempPath(), "g120test-" + Guid.NewGuid().ToString("N"));
        public readonly string Boards;
        public readonly string Firmware;
        public readonly List<string> Messages = new List<string>();
        public readonly Queue<string> Answers = new Queue<string>();
        public Updater Form;

        private readonly List<Process> _boards = new List<Process>();
        private string _chosenFiles;
        private readonly System.Windows.Forms.Timer _answerer = new System.Windows.Forms.Timer { Interval = 50 };

        /// <summary>
        /// With sdk true, the registry key names an SDK folder that holds a TinyBooter image and
        /// the three firmware hex/sig pairs; else the key is absent.
        /// </summary>
        static FormDriver()
        {
            // Mono's registry, kept apart from the machine's.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "g120test-registry"));
        }

        public FormDriver(bool sdk)
        {
            Boards = Path.Combine(Work, "boards");
            Firmware = Path.Combine(Work, "SDK", "G120", "Firmware");
            Directory.CreateDirectory(Boards);
            Environment.SetEnvironmentVariable("G120_BOARDS", Boards);
            Registry.LocalMachine.DeleteSubKeyTree(SdkKey, false);
            if (sdk)
            {
                Directory.CreateDirectory(Path.Combine(Firmware, "TinyBooter"));
                File.WriteAllBytes(Path.Combine(Firmware, "TinyBooter", "G120_TinyBooter.RENVABEX"), TinyBooterImage);
                WriteFirmware("Config", "CONFIG", 0x08000000);
                WriteFirmware("Firmware", "TinyCLR 4.2.11.1", 0x08010000);
                WriteFirmware("Firmware2", "TinyCLR part two", 0x08100000);
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(SdkKey))
                    key.SetValue("", Path.Combine(Work, "SDK") + "\\Assemblies");
            }
            Program.GetMethod("SetExitCode").Invoke(null, new object[] { 1 });
            _answerer.Tick += AnswerMessageBoxes;
            _answerer.Start();
        }

        /// <summary>
        /// 3000 bytes, so that XModem sends three blocks; its version text is 4.2.11.0.
        /// </summary>
        public static readonly byte[] TinyBooterImage =
            Encoding.ASCII.GetBytes("TinyBooter 4.2.11.0 ").Concat(Enumerable.Range(0, 2980).Select(i => (byte)i)).ToArray();

        public void Show()
        {
            Form = new Updater();
            Form.Show();
            Pump(() => false, 0.3);
        }

        public T Control<T>(string name) where T : Control
        {
            return (T)Form.Controls.Find(name, true).Single();
        }

        public void Click(string name)
        {
            Control<Button>(name).PerformClick();
        }

        public void Menu(string name)
        {
            Control<MenuStrip>("menuStrip1").Items.Cast<ToolStripMenuItem>()
                .SelectMany(m => m.DropDownItems.Cast<ToolStripItem>()).Single(i => i.Name == name).PerformClick();
        }

        public string Log
        {
            get { return Control<RichTextBox>("richTextBoxOutput").Text; }
        }

        /// <summary>
        /// Pumps the form's messages until done is true; fails after the given seconds (returns
        /// quietly when done never can be).
        /// </summary>
        public void Pump(Func<bool> done, double seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done())
            {
                if (DateTime.Now > end)
                {
                    if (seconds > 0.5) throw new TimeoutException("Waited " + seconds + " s. Log:\n" + Log + "\nMessages:\n" + string.Join("\n", Messages));
                    return;
                }
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public void WaitForLog(string text, double seconds)
        {
            Pump(() => Log.Contains(text), seconds);
        }

        /// <summary>
        /// Plugs in a board in boot loader mode (the board stand-in) and waits for its serial file.
        /// </summary>
        public string StartBoard(string name)
        {
            var start = new ProcessStartInfo(Path.Combine(Root, "stubs", "bin", "board"), name)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            start.EnvironmentVariables["G120_BOARDS"] = Boards;
            _boards.Add(Process.Start(start));
            string folder = Path.Combine(Boards, name);
            Pump(() => File.Exists(Path.Combine(folder, "serial")), 5);
            return folder;
        }

        /// <summary>
        /// Stops the boards' programs: they keep their ports and answer nothing.
        /// </summary>
        public void StopBoards()
        {
            foreach (Process board in _boards)
                Process.Start("kill", "-STOP " + board.Id).WaitForExit();
        }

        /// <summary>
        /// Plugs in a board already in TinyBooter on USB.
        /// </summary>
        public string UsbBoard(string name)
        {
            string folder = Path.Combine(Boards, name);
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, "TinyBooter.bin"), TinyBooterImage);
            return folder;
        }

        /// <summary>
        /// Writes name.hex, S3 records of text at the address with an S7 start record, and name.sig.
        /// </summary>
        public void WriteFirmware(string name, string text, uint address)
        {
            var lines = new List<string>();
            byte[] data = Encoding.ASCII.GetBytes(text);
            for (int i = 0; i < data.Length; i += 16)
                lines.Add(SRecord('3', address + (uint)i, data.Skip(i).Take(16).ToArray()));
            lines.Add(SRecord('7', address, new byte[0]));
            File.WriteAllLines(Path.Combine(Firmware, name + ".hex"), lines);
            File.WriteAllText(Path.Combine(Firmware, name + ".sig"), "signature");
        }

        private static string SRecord(char type, uint address, byte[] data)
        {
            byte[] body = new[] { (byte)(data.Length + 5), (byte)(address >> 24), (byte)(address >> 16), (byte)(address >> 8), (byte)address }.Concat(data).ToArray();
            int sum = body.Sum(b => b);
            return "S" + type + string.Concat(body.Select(b => b.ToString("X2"))) + ((byte)~sum).ToString("X2");
        }

        /// <summary>
        /// The next file dialog opens these files.
        /// </summary>
        public void ChooseFiles(params string[] files)
        {
            _chosenFiles = files.Length == 1 ? files[0] : string.Join(" ", files.Select(f => "\"" + f + "\""));
            Answers.Enqueue("Open");
        }

        /// <summary>
        /// Answers each dialog that the form opens (message boxes, About) with the button that
        /// Answers names next, else OK, and keeps its text in Messages.
        /// </summary>
        private void AnswerMessageBoxes(object sender, EventArgs e)
        {
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f != Form && f.Visible && f.Modal).ToArray())
            {
                string answer = Answers.Count > 0 ? Answers.Peek() : "OK";
                Button button = box.Controls.OfType<Button>().FirstOrDefault(b => b.Text == answer);
                if (button == null)
                    continue;
                FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                Messages.Add(text != null ? (string)text.GetValue(box) : box.Text + ": " + string.Join(" ", box.Controls.OfType<Label>().Select(l => l.Text)));
                if (Answers.Count > 0)
                    Answers.Dequeue();
                if (answer == "Open")
                    box.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = _chosenFiles;
                // Clicked from the message loop, so that a dialog which the click opens is answered too.
                box.BeginInvoke((Action)button.PerformClick);
            }
        }

        private static readonly Type Program = typeof(Updater).Assembly.GetType("G120_Updater.Program");

        public static int ExitCode
        {
            get { return (int)Program.GetField("_exitCode", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
        }

        /// <summary>
        /// Pumps until the form's worker thread (Update, Erase my application) has ended.
        /// </summary>
        public void WaitForWorker(double seconds)
        {
            FieldInfo worker = typeof(Updater).GetField("myThread", BindingFlags.NonPublic | BindingFlags.Instance);
            Pump(() => { var t = (Thread)worker.GetValue(Form); return t == null || !t.IsAlive; }, seconds);
        }

        public void Dispose()
        {
            _answerer.Stop();
            if (Form != null)
                Form.Dispose();
            foreach (Process board in _boards)
            {
                if (!board.HasExited)
                    board.Kill();
                board.WaitForExit();
            }
            Registry.LocalMachine.DeleteSubKeyTree(SdkKey, false);
            Directory.Delete(Work, true);
        }

        private static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }
    }
}
