/*
 * Updates a board in two stages: a TinyBooter image goes over a serial bootloader port with
 * XModem, then hex and sig firmware pairs go over USB through the MFDeploy engine. Deploy_Load
 * scales the window, finds default folders through the registry and preloads the files.
 * buttonUpdate_Click runs isReadyToUpdate on the UI thread and then starts UpdateThread on a
 * worker; that thread loads TinyBooter, polls USB for the rebooted board, deploys the firmware and
 * raises EndThreadEvent, which waits for a reboot and reads back the version. The threads share
 * _mfDevice, _portCOM, the static counters and the hexfiles/sigfiles arrays, and progress
 * callbacks reach the controls through Invoke.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;

using Microsoft.NetMicroFramework.Tools.MFDeployTool.Engine;

namespace G120_Updater
{
    public partial class G120_Updater : Form
    {
        /// <summary>
        /// Shared retry countdown. Several paths set it to 15, and the polling loops in
        /// ConnectToTinyBooter and UpdateThread take one off per attempt. ConnectToSelectedDevice
        /// sets it to 0 when it sees more than one board, which ends those loops after the current
        /// pass.
        /// </summary>
        private static int _resetTimer_Start = 0;
        /// <summary>
        /// Number of USB ports found by the latest ConnectToSelectedDevice, reset to 0 by
        /// DisconnectFromSelectedDevice. Callers print "No response" only when it is at most 1, so
        /// the multiple-device message is not followed by a second error.
        /// </summary>
        private static long numEMXConnected = 0;
        /// <summary>
        /// Number of matching serial ports found by the latest OpenFezBootloaderSerialPort search;
        /// isReadyToUpdate checks it the same way before it prints its connection error.
        /// </summary>
        private static int numSerialCOMconnected = 0;

        /// <summary>
        /// Size of hexfiles and sigfiles. Each new selection in
        /// AddFirmwareFileToList(OpenFileDialog) recreates both arrays at this size.
        /// </summary>
        private const int MAX_FILE_SUPPORT = 10;

        /// <summary>
        /// Filled from the device's build version after a firmware read, and used only in log text.
        /// </summary>
        private string _firmwareversion_Installed = "Unknown ";
        /// <summary>
        /// Filled from GetOemMonitorInfo when a board answers in TinyBooter, and used only in
        /// prompts and log text.
        /// </summary>
        private string _tinyBooterversion_Installed = "Unknown ";

        /// <summary>
        /// Whole TinyBooter image, read when the file is chosen or preloaded. Null means no file
        /// yet; UpdateTinyBooter then logs a request and returns false.
        /// </summary>
        private byte[] _tinybooterData = null;
        /// <summary>
        /// Bootloader serial port. ConnectedToBootLoader sets it, and DisConnectPortCOM closes it
        /// and sets it to null.
        /// </summary>
        private SerialPort _portCOM = null;
        /// <summary>
        /// Built by InitialPort over _portCOM and replaced on each new connection. UpdateTinyBooter
        /// sends the image only when it is non-null.
        /// </summary>
        public static XModem _xmodem = null;

        /// <summary>
        /// Result of the most recent USB enumeration; only its first entry is ever connected to.
        /// </summary>
        private IList<MFPortDefinition> _portDefs;

        /// <summary>
        /// One deploy engine, created in the constructor, serves every enumeration and connection.
        /// </summary>
        private MFDeploy _mfDeploy;
        /// <summary>
        /// Cached USB connection. ConnectToSelectedDevice hands it back while it is non-null, so
        /// DisconnectFromSelectedDevice must run before a fresh Connect can happen.
        /// </summary>
        private MFDevice _mfDevice;
        private string[] _portDefName = new string[] { "Serial", "USB", "TCP/IP" };
        /// <summary>
        /// Always set to USB before enumeration.
        /// </summary>
        private TransportType _portDef;
        private MFPortDefinition _current_portDef;

        /// <summary>
        /// Each catch block stores the exception text here instead of showing it to the user.
        /// </summary>
        private String _debugError = "";

        private About _about = null;

        /// <summary>
        /// Number of complete hex/sig pairs at the front of hexfiles and sigfiles. Deployment and
        /// the existence check loop over exactly this many entries.
        /// </summary>
        int totalfile = 0;
        string[] hexfiles = new string[MAX_FILE_SUPPORT];
        string[] sigfiles = new string[MAX_FILE_SUPPORT];

        /// <summary>
        /// Folder of the last chosen file, used as the starting folder of both file dialogs. While
        /// it is empty the dialogs start in the SDK paths found at load.
        /// </summary>
        string temp_initFolder = "";

        /// <summary>
        /// Both paths come from the registry, or from fixed fallbacks, in Deploy_Load.
        /// </summary>
        string pathTinyBooterFile = "";
        string pathFirmwareFile = "";

        public G120_Updater()
        {
            // The controls must exist before anything else touches them, and the engine is created
            // after them.
            InitializeComponent();
            _mfDeploy = new MFDeploy();
        }

        public void DumpToOutput(string text) // append black text to output
        {
            // Black text that starts on a new line.
            DumpToOutput(text, true, Color.Black);
        }

        public void DumpToOutput(string text, bool newLine) // append black text to output
        {
            // Black text; newLine false continues the current log line.
            DumpToOutput(text, newLine, Color.Black);
        }

        public void DumpToOutput(string text, bool newLine, bool changeColor) // append blue text to output
        {
            // changeColor is not read, so the text is blue whatever value is passed.
            DumpToOutput(text, newLine, Color.Blue);
        }
        /// <summary>
        /// Every overload ends up here. A space is put in front of the text, a newline is added
        /// when asked for, and the appended run is coloured by selecting an empty range at the end
        /// of the log first. It may be called from the UI thread or from a worker thread.
        /// </summary>
        public void DumpToOutput(string text,
                             bool newLine, Color color) // void Dump to output text
        {
            text = " " + text;
            // True on the worker threads (UpdateThread, EraseManagedApp and the progress
            // callbacks). Each step below is then sent separately with Invoke, which waits until
            // the UI thread has run it, so the steps keep their order.
            if (this.richTextBoxOutput.InvokeRequired)
            {

                AppendTextRichTextBox appendText = new AppendTextRichTextBox(richTextBoxOutput.AppendText);
                ScrollToCaretRichTextBox scroll = new ScrollToCaretRichTextBox(richTextBoxOutput.ScrollToCaret);
                RefreshRichTextBox _refresh = new RefreshRichTextBox(richTextBoxOutput.Refresh);
                this.richTextBoxOutput.Invoke(_refresh);

                if (newLine == true)
                {
                    this.richTextBoxOutput.Invoke(appendText, new object[] { "\n" });
                }
                // Same order as the direct branch: selection start at the current end, then its
                // length, then the colour, then the append. Text appended at a selection inherits
                // that colour.
                SetStartSelectionTextBox start = SetStartSelection;
                SetLenSelectionTextBox lenText = SetLenSelection;
                SetColorSelectionTextBox color_selection = SetColorSelectionT;
                this.richTextBoxOutput.Invoke(start);
                this.richTextBoxOutput.Invoke(lenText, text.Length);
                this.richTextBoxOutput.Invoke(color_selection, color);
                this.richTextBoxOutput.Invoke(appendText, new object[] { text });
                this.richTextBoxOutput.Invoke(scroll);
            }
            else
            {
                richTextBoxOutput.Refresh();
                if (newLine)
                {
                    this.richTextBoxOutput.AppendText("\n");
                }
                // Example: the log holds "-- Log --" (9 characters) and a newline is appended, so
                // the start becomes 10. SelectionColor then applies to " Done!", which is appended
                // at position 10.
                this.richTextBoxOutput.SelectionStart = this.richTextBoxOutput.Text.Length;
                this.richTextBoxOutput.SelectionLength = text.Length;
                this.richTextBoxOutput.SelectionColor = color; // update databox with incoming text
                this.richTextBoxOutput.AppendText(text);
                this.richTextBoxOutput.ScrollToCaret();
            }
        }


        /// <summary>
        /// Invoke target for DumpToOutput; it puts the selection at the end of the log.
        /// </summary>
        public void SetStartSelection() // update data box with incoming text
        {
            this.richTextBoxOutput.SelectionStart = this.richTextBoxOutput.Text.Length;
        }

        /// <summary>
        /// Invoke target for DumpToOutput; it sets the selection length to that of the text about
        /// to be appended.
        /// </summary>
        public void SetLenSelection(int len) // update data box with incoming text
        {
            this.richTextBoxOutput.SelectionLength = len;
        }

        /// <summary>
        /// Invoke target for DumpToOutput; the colour applies to the text appended next.
        /// </summary>
        public void SetColorSelectionT(Color color) // update databox with incoming text
        {
            this.richTextBoxOutput.SelectionColor = color;
        }

        /// <summary>
        /// Enumerates USB on every call. More than one port logs a warning, stops the retry
        /// countdown and returns null; no port returns null; one port reuses the cached connection
        /// or opens a new one. A Connect that throws is caught and leaves the result null. Callers
        /// poll this in loops, so it must stay free of prompts.
        /// </summary>
        public MFDevice ConnectToSelectedDevice(bool showResultMsg)
        {
            // Clearing the port first makes the enumeration below run on every call, so a board
            // that comes back on a new port after a reboot is still found.
            _current_portDef = null;
            numEMXConnected = 0;
            if (_current_portDef == null)
            {
                _portDef = TransportType.USB;
                _portDefs = _mfDeploy.EnumPorts(new TransportType[] { _portDef });
                numEMXConnected = _portDefs.LongCount();
                if (numEMXConnected > 1)
                {
                    // Setting the shared countdown to 0 makes the polling loops stop after this
                    // attempt.
                    _resetTimer_Start = 0;
                    DumpToOutput("Detected more than one device. Make sure only one device is connected. ", true, Color.Red);
                    return null;
                }
                else if (numEMXConnected > 0)
                    _current_portDef = _portDefs[0];
            }

            if (_current_portDef == null)
                return null;

            // An existing connection comes back without a new Connect, even when the enumeration
            // found a different port.
            if (_mfDevice != null)
                return _mfDevice;

            if (_current_portDef != null)
                try
                {
                    _mfDevice = _mfDeploy.Connect(_current_portDef);

                    if (_mfDevice == null)
                    {
                        DumpToOutput("No response from device ");
                        return null;
                    }
                }
                catch (Exception ex)
                {
                    // The message is printed only when showResultMsg is true.
                    if (showResultMsg == true) DumpToOutput("Error while connecting to the device. Try again! ");
                    _debugError = ex.ToString();
                }

            return _mfDevice;
        }

        /// <summary>
        /// Handles only paths that NETUtil.ConvertUtil.FindSubString reports as containing ".sig",
        /// so a .hex file is reached only through its .sig. The last 4 characters are dropped and
        /// ".hex" is tried first, then the bare name. For example, "C:\fw\Config.sig" gives
        /// "C:\fw\Config.hex" if that exists. Each .sig is stored even when no hex is found, while
        /// hexfiles grows only on a match. A matched .sig moves to its hex's index, so hexfiles[i]
        /// and sigfiles[i] pair up and the .sig files with no hex follow them.
        /// </summary>
        private void AddFirmwareFileToList(ref String files, string file, ref int index_hex, ref int index_sig)
        {
            if (NETUtil.ConvertUtil.FindSubString(file, ".sig", false))
            {
                sigfiles[index_sig++] = file; // take name of sig file
                string hexfile = file.Substring(0, file.Length - 4);
                string name = "";
                //Check if files (*.hex) or (*.sig) are selected
                if (File.Exists(hexfile + ".hex"))
                {
                    hexfile = hexfile + ".hex";
                }

                if (File.Exists(hexfile))
                {
                    // Scans back to the last backslash to get the bare file name for the list.
                    // Example: in "C:\fw\Config.hex" (16 characters) the backslash is at 5, so
                    // Substring(6, 10) gives "Config.hex".
                    int end = hexfile.Length - 1;
                    for (int i = end; i >= 0; i--)
                    {
                        if (hexfile[i] == '\\')
                        {
                            end = i;
                            break;
                        }
                    }
                    name = hexfile.Substring(end + 1, hexfile.Length - end - 1);
                    ListViewItem item = new ListViewItem(name);
                    item.SubItems.Add(hexfile);
                    this.listViewFiles.Items.Add(item);
                    // Swap example: A.sig has no hex, so sigfiles[0]=A and index_sig becomes 1.
                    // B.sig has one, so B is stored at 1, A moves to 1, B moves to 0 and
                    // hexfiles[0]=B.hex. Pair 0 is then B with B.
                    sigfiles[index_sig - 1] = sigfiles[index_hex];
                    sigfiles[index_hex] = file;
                    hexfiles[index_hex++] = hexfile;
                    files += hexfile + ";";
                }

                // Updated after every .sig, so totalfile always counts the pairs found so far.
                totalfile = index_hex;
                // Reassigned on every call, so the text box builds up the semicolon list one hex
                // file at a time.
                this.tb_firmware.Text = files;
                // Folder of the file without the trailing backslash: "C:\fw\Config.sig" gives
                // "C:\fw". With no backslash the loop stops at 0, the folder is empty and the
                // dialogs go back to the SDK paths.
                int index = file.Length - 1;
                for (; index > 0; index--)
                {
                    if (file[index].CompareTo('\\') == 0)
                    {
                        break;
                    }
                }
                temp_initFolder = file.Substring(0, index);
            }
        }
        /// <summary>
        /// Rebuilds the pair arrays from one of two sources. A null dialog means every file in the
        /// folder named by tb_firmware, which AddFileToBox uses at load. Otherwise the files picked
        /// in the dialog are used, and exactly 6 picked names are expected.
        /// </summary>
        private void AddFirmwareFileToList(OpenFileDialog ofd)
        {
            String files = "";
            int index_hex = 0;
            int index_sig = 0;

            sigfiles = new string[MAX_FILE_SUPPORT];
            hexfiles = new string[MAX_FILE_SUPPORT];

            int total = 0;

            if (ofd == null)
            {
                // The folder is read from the text box before the first per-file call overwrites
                // that text with the hex list.
                DirectoryInfo directory = new DirectoryInfo(this.tb_firmware.Text);
                foreach (FileInfo _file in directory.GetFiles("*.*"))
                {

                    string file = _file.FullName;
                    AddFirmwareFileToList(ref files, file, ref index_hex, ref index_sig);
                }
            }
            else
            {
                foreach (string file in ofd.FileNames)
                {
                    total++;
                    AddFirmwareFileToList(ref files, file, ref index_hex, ref index_sig);
                }
                // total counts every picked name, .hex ones included. Picking only three .sig
                // files whose hex files sit beside them still loads three pairs, but the warning
                // appears.
                if (total != 6)
                {
                    if (DialogResult.OK != MessageBox.Show("You have selected incorrect files. EMX firmware requires 6 files:\n-Config.hex\n-Config.sig\n-Firmware.hex\n-Firmware.sig\n-Firmware2.hex\n-Firmware2.sig\nWould you like to contiunue anyway?",
                                    "Warning!",
                                    MessageBoxButtons.OKCancel,
                                    MessageBoxIcon.Stop))
                    {
                        // Cancelling clears the text box, the list view and the files just read.
                        this.tb_firmware.Text = "Select fimware files...";
                        this.listViewFiles.Items.Clear();
                        sigfiles = new string[MAX_FILE_SUPPORT];
                        hexfiles = new string[MAX_FILE_SUPPORT];
                        totalfile = 0;
                        return;
                    }
                    // Continuing keeps the pairs found, however many there are.
                    this.tb_firmware.Text = files;
                }
                else
                {
                    this.tb_firmware.Text = files;
                }
            }
        }

        /// <summary>
        /// Does nothing while a worker thread is running. A confirmed pick clears the text box and
        /// the list, then rebuilds both from the new selection.
        /// </summary>
        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            if ((myThread != null) && (myThread.IsAlive == true)) return;
            try
            {
                OpenFileDialog ofd = new OpenFileDialog();

                ofd.CheckFileExists = true;
                ofd.Filter = "HEX files; SIG files (*.hex;*.sig)|*.hex;*.sig";
                ofd.FilterIndex = 0;
                ofd.Multiselect = true;

                // After the first pick, the folder of that file takes the place of the SDK
                // firmware path.
                if(temp_initFolder.Length == 0)
                    ofd.InitialDirectory = this.pathFirmwareFile;
                else
                    ofd.InitialDirectory = temp_initFolder;

                if (DialogResult.OK == ofd.ShowDialog(this))
                {
                    this.tb_firmware.Text = String.Empty; // empty textbox
                    this.listViewFiles.Items.Clear();
                    AddFirmwareFileToList(ofd);
                }
            }
            catch (Exception ex)
            {
                _debugError = ex.ToString();
                MessageBox.Show("Cannot open file. Please check again! ",
                                "Error ",
                                MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Deploys hexfiles[i] with sigfiles[i] in index order. A Deploy that returns false is
        /// logged, the next file is tried and false is returned at the end; an exception stops the
        /// loop and returns false. Only when the last file deploys does the device optionally get
        /// its USB name changed and get restarted with Execute(0).
        /// </summary>
        private bool UpdateFirmware()
        {
            bool result = true;
            // The connection is made here, not passed in. The using block disposes it when the
            // loop ends, after DisconnectFromSelectedDevice has already cleared the cached field.
            using (MFDevice _device = ConnectToSelectedDevice(false))
            {
                // Each Deploy reports progress through device_OnProgress on this worker thread.
                _device.OnProgress += new MFDevice.OnProgressHandler(device_OnProgress);
                for (int i = 0; i < totalfile; ++i)
                {
                    try
                    {
                        // Set to 0 before each Deploy, which takes it by ref.
                        uint deploymentAddress = 0;
                        DumpToOutput("Deploying " + hexfiles[i]);
                        if (_device.Deploy(hexfiles[i], sigfiles[i], ref deploymentAddress))
                        {
                            DumpToOutput("... successful! ", false);

                            // Only the last pair starts the reboot, so a failure in an earlier
                            // pair leaves the board unrestarted unless the last pair still
                            // succeeds.
                            if (i == (totalfile - 1))
                            {
                                // Writes the fixed USB friendly name from the code into the device
                                // configuration before the restart: the configuration is loaded,
                                // its Name is changed and it is saved.
                                if (this.checkBoxGadgeteer.Checked)
                                {
                                    MFUsbConfiguration usbConfig = new MFUsbConfiguration(_device);
                                    if (usbConfig != null)
                                    {
                                        usbConfig.Load();

                                        usbConfig.Name = "Gadgeteer";

                                        usbConfig.Save();
                                    }
                                }

                                _device.Execute(0);
                                DumpToOutput("Rebooting...");
                                // Starts the shared countdown again ahead of the reboot wait.
                                _resetTimer_Start = 15;
                            }
                        }
                        else
                        {
                            DumpToOutput("... fail! ");
                            result = false;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        DumpToOutput("... fail! ");
                        DisconnectFromSelectedDevice();
                        _debugError = ex.ToString();
                        return false;
                    }
                }
                DisconnectFromSelectedDevice();
            }
            return result;
        }
        /// <summary>
        /// Progress callback for USB deploys and erases. The long values are cast to int, and a
        /// "Rebooting..." status is forced to 1 of 1. The UI-thread branch recomputes both numbers
        /// from the arguments, so that override only holds when the call comes from another thread.
        /// </summary>
        void device_OnProgress(long value, long total, string status)
        {
            int value2 = (int)value;
            int total2 = (int)total;

            if ("Rebooting...".CompareTo(status) == 0)
            {
                value2 = total2 = 1;
            }

            if (this.progressBar.InvokeRequired)
            {
                SetValue Max = SetMaxValueBar;
                SetValue Current = SetValueBar;
                UpdateForm _update1 = new UpdateForm(progressBar.Update);
                // When the count reaches or passes the total, the maximum is raised to the count,
                // so the bar shows full and Value never exceeds Maximum, which ProgressBar
                // rejects. Example: 120 of 100 gives Maximum 120 and Value 120.
                if (value2 >= total2)
                {
                    this.progressBar.Invoke(Max, value2);
                    this.progressBar.Invoke(Current, value2);
                }
                else
                {
                    this.progressBar.Invoke(Max, total2);
                    this.progressBar.Invoke(Current, value2);
                }
                this.progressBar.Invoke(_update1);
            }
            else
            {
                value2 = (int)value;
                total2 = (int)total;
                if (value2 >= total2)
                {
                    this.progressBar.Maximum = value2;
                    this.progressBar.Value = value2;
                }
                else
                {
                    this.progressBar.Maximum = total2;
                    this.progressBar.Value = value2;
                }
                this.progressBar.Update();
            }

            // The status text goes to the title label; then the whole form repaints so the new
            // values show while the worker is busy.
            if (this.title.InvokeRequired)
            {
                SetText SetStatus = SetTextTitle;
                this.title.Invoke(SetStatus, status);
            }
            else this.title.Text = status;

            if (this.InvokeRequired)
            {
                UpdateForm _update2 = new UpdateForm(base.Update);
                Invoke(_update2);
            }
            else base.Update();
        }


        /// <summary>
        /// Disposes and forgets the cached connection and clears the port and the count. This is
        /// what lets the next ConnectToSelectedDevice connect again. The result is true whenever
        /// Dispose does not throw.
        /// </summary>
        public bool DisconnectFromSelectedDevice()
        {
            if (_mfDevice != null)
            {
                _mfDevice.Dispose();
                _mfDevice = null;
            }
            _current_portDef = null;
            numEMXConnected = 0;
            return _mfDevice == null;
        }

        /// <summary>
        /// Character scan: at each match of the first character that still fits, the following
        /// characters are compared and counted. Example: "a.sig" with ".sig" matches at i=1 and the
        /// count reaches 4, so it returns true. An empty text returns false before substring[0] is
        /// read.
        /// </summary>
        static bool IsFindSubString(string text, string substring)
        {
            int index = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == substring[0])
                {
                    if (i + substring.Length <= text.Length)
                    {
                        for (int j = i; j - i < substring.Length; j++)
                        {
                            if (text[j] == substring[j - i])
                                index++;
                            else
                            {
                                index = 0;
                                break;
                            }
                        }
                    }
                }
                if (index == substring.Length)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Clears the log and puts the header text back.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            this.richTextBoxOutput.Text = "";
            this.richTextBoxOutput.AppendText("-- Log --");
        }

        /// <summary>
        /// Does nothing while a worker thread is running. A single image file is chosen and read at
        /// once into _tinybooterData, so later edits to the text box change the path checked before
        /// an update but not the bytes that are sent.
        /// </summary>
        private void btLoadFile_Click(object sender, EventArgs e)
        {
            if ((myThread != null) && (myThread.IsAlive == true)) return;
            try
            {
                OpenFileDialog ofd = new OpenFileDialog();
                ofd.DefaultExt = "*.RENVABEX";
                ofd.CheckFileExists = true;
                ofd.Filter = "RENVABEX files (*.RENVABEX)|*.RENVABEX";
                ofd.FilterIndex = 0;
                ofd.Multiselect = false;

                if (temp_initFolder.Length == 0)
                    ofd.InitialDirectory = this.pathTinyBooterFile;
                else
                    ofd.InitialDirectory = temp_initFolder;

                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    _tinybooterData = ReadFile(ofd.FileName);
                    this.tb_tinybooter.Text = ofd.FileName;

                    // Same backward scan as for firmware files: the folder without its trailing
                    // backslash becomes the starting folder of the next dialog.
                    int i = ofd.FileName.Length - 1;
                    for (; i > 0; i--)
                    {
                        if (ofd.FileName[i].CompareTo('\\') == 0)
                        {
                            break;
                        }
                    }
                    temp_initFolder = ofd.FileName.Substring(0, i);
                }

                ofd.Dispose();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Cannot open file. Please check again! ",
                                "Error ",
                                MessageBoxButtons.OK);
                _debugError = ex.ToString();
            }
        }

        /// <summary>
        /// Asks WMI for serial ports whose Description equals the bootloader interface text. The
        /// first pass counts them and stops with null at the second; the second pass builds a
        /// SerialPort from the first port's DeviceID and MaxBaudRate. The port is not opened here.
        /// </summary>
        public SerialPort OpenFezBootloaderSerialPort()
        {
            try
            {
                ManagementObjectSearcher ManObjSearch = new ManagementObjectSearcher("select DeviceID,MaxBaudRate from Win32_SerialPort where Description = \"RENVABEX Boot Loader Interface\"");
                numSerialCOMconnected = 0;
                foreach (ManagementObject s in ManObjSearch.Get())
                {
                    numSerialCOMconnected++;
                    if (numSerialCOMconnected > 1)
                    {
                        DumpToOutput("Detected more than one device. Make sure only one device is connected. ", true, Color.Red);
                        return null;
                    }

                }
                foreach (ManagementObject s in ManObjSearch.Get())
                {
                    // WMI gives MaxBaudRate as a boxed uint, so it is unboxed as uint before the
                    // int conversion; a direct (int) cast of the object would throw
                    // InvalidCastException.
                    SerialPort port = new SerialPort((string)s["DeviceID"], (int)(uint)s["MaxBaudRate"]);
                    return port;
                }
            }
            catch (Exception ex)
            {
                _debugError = ex.ToString();
                return null;
            }
            return null;
        }

        /// <summary>
        /// Sets the port to 9600 baud, 8 data bits, no parity, one stop bit and no handshake,
        /// whatever MaxBaudRate gave. It then opens the port, builds the XModem object on it and
        /// reads the bootloader version. Exceptions, a read timeout among them, reach
        /// ConnectedToBootLoader, which closes the port.
        /// </summary>
        private void InitialPort()
        {
            if (_portCOM != null)
            {
                _portCOM.BaudRate = 9600;
                _portCOM.DataBits = 8;
                _portCOM.Parity = Parity.None;
                _portCOM.StopBits = StopBits.One;
                _portCOM.Handshake = Handshake.None;
                if (!_portCOM.IsOpen)
                    _portCOM.Open();
                // Stale bytes are dropped so the version reply read next is not mixed with earlier
                // input.
                _portCOM.DiscardInBuffer();
                // Both timeouts are 5 s; GetVersionBL depends on the read timeout to give up on a
                // silent port.
                _portCOM.ReadTimeout = 5000;
                _portCOM.WriteTimeout = 5000;
                _xmodem = new XModem(_portCOM);

                DumpToOutput("RENVABEX Boot Loader Interface found at Port#: " + _portCOM.PortName, true, true);
                DumpToOutput("RENVABEX Bootloader Version: " + GetVersionBL(), true, true);
            }
        }

        private void DisConnectPortCOM()
        {
            if (_portCOM != null)
            {
                // The port is closed and set to null, so a later call does nothing.
                DumpToOutput("Disconnecting " + _portCOM.PortName, true);
                _portCOM.Close();
                _portCOM = null;
            }
        }

        /// <summary>
        /// Sends "V" and collects single bytes until a carriage return (0x0D), which is kept in the
        /// result. Example: '1', '.', '0', 0x0D gives "1.0\r". If nothing arrives, Read throws
        /// after the 5 s ReadTimeout.
        /// </summary>
        private string GetVersionBL()
        {
            string s = "";
            byte[] bytes = new byte[1];

            _portCOM.Write("V");
            while (bytes[0] != 0x0D)
            {
                _portCOM.Read(bytes, 0, 1);
                s += ConvertByte2String(bytes, 1);
            }
            return s;
        }

        /// <summary>
        /// Each byte becomes the char with the same code; len -1 means the whole array. Example:
        /// {0x56, 0x0D} with -1 gives "V\r".
        /// </summary>
        public static string ConvertByte2String(byte[] data, int len)
        {
            if (len == -1)
                len = data.Length;

            char[] _charInput = new char[len];

            for (int i = 0; i < len; i++)
                _charInput[i] = (char)data[i];

            return new string(_charInput);
        }

        /// <summary>
        /// True only while EraserData runs; button2_Click refuses to cancel while it is set.
        /// </summary>
        private bool isErasing = false;
        /// <summary>
        /// Runs on the worker thread. The order is: the image check, then optional erase, then the
        /// XModem transfer, then closing the serial port because the board reboots after loading.
        /// </summary>
        private bool UpdateTinyBooter()
        {
            try
            {
                if (_tinybooterData == null)
                {
                    DumpToOutput("Select TinyBooter file: This file usually has RENVABEX extension (*.RENVABEX) ");
                    return false;
                }

                // Erasing and loading both go through the same open serial port; the erase
                // progress handler is attached only when erasing is chosen.
                RENVABEXDeploy _deploy = new RENVABEXDeploy(_portCOM);
                if (checkBoxErase.Checked)
                {
                    isErasing = true;
                    _deploy.RENVABEXProcessEventHandle += new RENVABEXDeploy.ProcessEventHandle(deploy_RENVABEXProcessEventHandle);
                    DumpToOutput("Erasing... ");
                    _deploy.EraserData();
                }
                isErasing = false;

                if (_xmodem != null)
                {
                    _xmodem.PacketSent += new XModem.SendEventHandler(_xmodem_PacketSent);
                    DumpToOutput("Updating TinyBooter. Please wait... ");
                    // Sends the whole image over XModem; packet progress arrives through
                    // _xmodem_PacketSent.
                    _deploy.LoadFirmware(_xmodem, _tinybooterData);
                    _resetTimer_Start = 15;
                    try
                    {
                        // The board reboots after loading, so an error while closing the port is
                        // stored and otherwise ignored.
                        DisConnectPortCOM();
                    }
                    catch (Exception ex)
                    {
                        _debugError = ex.ToString();
                    }
                    DumpToOutput("Rebooting...");
                }
            }
            catch (ThreadAbortException ex)
            {
                _debugError = ex.ToString();
                DisconnectAll();
                isErasing = false;
                return false;
            }
            catch (Exception ex)
            {
                DumpToOutput("Error while connecting to the device. Try again! ");
                _debugError = ex.ToString();
                DisconnectAll();
                isErasing = false;
                return false;
            }
            isErasing = false;
            return true;
        }
        /// <summary>
        /// Closes the serial port, then the USB connection. If closing the port throws, the USB
        /// step is skipped and the error is only stored.
        /// </summary>
        private void DisconnectAll()
        {
            try
            {
                DisConnectPortCOM();
                DisconnectFromSelectedDevice();
            }
            catch (Exception ex)
            {
                _debugError = ex.ToString();
            }
        }

        /// <summary>
        /// Always searches again. Returns false when no single matching port is found, or when
        /// opening or the version query throws; the port is then closed.
        /// </summary>
        private bool ConnectedToBootLoader()
        {
            DumpToOutput("Connecting to device... ");
            try
            {
                _portCOM = OpenFezBootloaderSerialPort();
                if (_portCOM == null)
                {
                    return false;
                }
                // The port from OpenFezBootloaderSerialPort is new and closed, so on this path
                // InitialPort runs.
                if (!_portCOM.IsOpen)
                {
                    try
                    {
                        InitialPort();

                    }
                    catch (Exception ex)
                    {
                        _debugError = ex.ToString();
                        DisConnectPortCOM();
                        return false;
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Progress callback for the XModem transfer. While the transfer runs it moves the bar and
        /// title the same way as device_OnProgress; the final call, with isProcessDone true, only
        /// writes its text to the log.
        /// </summary>
        void _xmodem_PacketSent(int value, int total, string text, string caption, bool isProcessDone)
        {
            if (isProcessDone == false)
            {
                if (this.progressBar.InvokeRequired)
                {
                    SetValue SetMax = SetMaxValueBar;
                    SetValue SetCurrent = SetValueBar;
                    UpdateForm _update1 = new UpdateForm(progressBar.Update);
                    if (value >= total)
                    {
                        this.progressBar.Invoke(SetMax, value);
                        this.progressBar.Invoke(SetCurrent, value);
                    }
                    else
                    {
                        this.progressBar.Invoke(SetMax, total);
                        this.progressBar.Invoke(SetCurrent, value);
                    }
                    this.progressBar.Invoke(_update1);
                }
                else
                {
                    if (value >= total)
                    {
                        this.progressBar.Maximum = value;
                        this.progressBar.Value = value;
                    }
                    else
                    {
                        this.progressBar.Maximum = total;
                        this.progressBar.Value = value;
                    }
                    this.progressBar.Update();
                }

                if (this.title.InvokeRequired)
                {
                    SetText SetStatus = SetTextTitle;
                    this.title.Invoke(SetStatus, text);
                }
                else this.title.Text = text;

                if (this.InvokeRequired)
                {
                    UpdateForm _update2 = new UpdateForm(base.Update);
                    Invoke(_update2);
                }
                else base.Update();
            }
            else
            {
                DumpToOutput(text);
            }
        }

        //// send
        public void SetMaxValueBar(int max)
        {
            this.progressBar.Maximum = max; // set progress bar Maximum
        }

        /// <summary>
        /// The progress handlers pass the current count through it.
        /// </summary>
        public void SetValueBar(int value)
        {
            this.progressBar.Value = value; // set progress bar Value
        }
        public void SetTextTitle(string text)
        {
            this.title.Text = text;
        }
        /// <summary>
        /// Invoke target behind setdefaultheight, so worker threads can shrink the window back
        /// through this.Invoke.
        /// </summary>
        public void SetDefaultSizeHeight(int height)
        {
            this.Height = height;
        }
        /// <summary>
        /// Delegate types that let worker threads pass control updates to Invoke.
        /// </summary>
        private delegate void SetValue(int value);
        private delegate void UpdateForm();
        private delegate void AppendTextRichTextBox(string text);
        private delegate void RefreshRichTextBox();
        private delegate void SetStartSelectionTextBox();
        private delegate void SetLenSelectionTextBox(int end);
        private delegate void SetColorSelectionTextBox(Color color);
        private delegate void ScrollToCaretRichTextBox();
        private delegate void SetText(string text);
        private delegate void CloseForm();
        private delegate void SetValueForm(long value, long total, string text, string caption);

        /// <summary>
        /// Progress callback for the serial erase, with the same rules as _xmodem_PacketSent: a
        /// running erase moves the bar and title, and the final call only logs its text.
        /// </summary>
        void deploy_RENVABEXProcessEventHandle(int value, int total, string text, string caption, bool isProcessDone)
        {
            // Dump to output
            if (isProcessDone == false)
            {
                if (this.progressBar.InvokeRequired)
                {
                    SetValue SetMax = SetMaxValueBar;
                    SetValue SetCurrent = SetValueBar;
                    UpdateForm _update1 = new UpdateForm(progressBar.Update);

                    if (value >= total)
                    {
                        this.progressBar.Invoke(SetMax, value);
                        this.progressBar.Invoke(SetCurrent, value);
                    }
                    else
                    {
                        this.progressBar.Invoke(SetMax, total);
                        this.progressBar.Invoke(SetCurrent, value);
                    }
                    this.progressBar.Invoke(_update1);
                }
                else
                {
                    if (value >= total)
                    {
                        this.progressBar.Maximum = value;
                        this.progressBar.Value = value;
                    }
                    else
                    {
                        this.progressBar.Maximum = total;
                        this.progressBar.Value = value;
                    }
                    this.progressBar.Update();
                }

                if (this.title.InvokeRequired)
                {
                    SetText SetStatus = SetTextTitle;
                    this.title.Invoke(SetStatus, text);
                }
                else this.title.Text = text;

                if (this.InvokeRequired)
                {
                    UpdateForm _update2 = new UpdateForm(base.Update);
                    Invoke(_update2);
                }
                else base.Update();
            }
            else
            {
                DumpToOutput(text);
            }
        }

        /// <summary>
        /// Order on the UI thread: refuse while a worker runs, reset the TinyBooter flag, clear the
        /// log, show a notice, run the checks and connection attempts in isReadyToUpdate, confirm,
        /// enlarge the window, then start the worker. isReadyToUpdate can block this thread for
        /// about 7.5 s while it polls.
        /// </summary>
        private void buttonUpdate_Click(object sender, EventArgs e)
        {
            if ((myThread != null) && (myThread.IsAlive == true)) return;

            // Cleared before each run. isReadyToUpdate sets it when the board is already in
            // TinyBooter; then the prompt below and the bootloader load are skipped.
            deviceInTinyBooterMode = false;

            // Clear then assigning the header leaves only "-- Log --".
            this.richTextBoxOutput.Clear();
            this.richTextBoxOutput.Text = "-- Log --";

            // Repaints now so the cleared log is shown before the modal message box appears.
            this.Refresh();
            this.Update();
            
            MessageBox.Show("If you are having issues with this application, try connecting external power to the board during operation.", "G120 Updater", MessageBoxButtons.OK, MessageBoxIcon.Information);

            if (!isReadyToUpdate()) return;

            // When the board is already in TinyBooter, the user has already confirmed in
            // ConnectToTinyBooter, so no second prompt is shown.
            if (!deviceInTinyBooterMode)
            {
                if (DialogResult.OK != MessageBox.Show((this.checkBoxErase.Checked) ? "All data will be deleted. Are you sure you want to continue?" : "Are you sure? ", "G120 Updater", MessageBoxButtons.OKCancel))
                {
                    DumpToOutput("Cancel! ", false);

                    // Cancelling restores the normal height and closes the serial port that
                    // isReadyToUpdate opened.
                    this.Invoke(setdefaultheight, defaulSrceenHight); // Set defaul window height from function thread
                    try
                    {
                        DisConnectPortCOM();
                    }
                    catch (Exception ex)
                    {
                        _debugError = ex.ToString();
                    }
                    return;
                }
            }

            isErasing = false;
            this.Height = extraSrceenHight; // Set window height to view Title and Progress bar
            DumpToOutput("Device will be updated automatically! DO NOT disconnect or turn off the device!", true, Color.Red);
            // A thread that is not a background thread, so while it runs the process stays alive
            // even after the form closes.
            myThread = new Thread(new ThreadStart(UpdateThread));
            myThread.Start();
        }


        /// <summary>
        /// Handler for EndThreadEvent. It runs on the worker thread that raised the event, so
        /// WaitingForReboot and its modal wait run there too.
        /// </summary>
        private void EMXUpdater_EndThreadEvent()
        {
            try
            {
                if (myThread != null)
                {
                    if (myThread.IsAlive == true)
                    {
                    }
                }
            }
            catch (ThreadAbortException ex)
            {
                _debugError = ex.ToString();
            }
            WaitingForReboot();
        }
        /// <summary>
        /// Subscribed in Deploy_Load; UpdateThread raises it only after the firmware has been
        /// deployed.
        /// </summary>
        private event EndThreadDelegate EndThreadEvent;
        private delegate void EndThreadDelegate();

        /// <summary>
        /// Set by ConnectToTinyBooter when a board answers in TinyBooter, whether the user then
        /// agrees or not. isReadyToUpdate and UpdateThread use it to skip the serial stage.
        /// </summary>
        bool deviceInTinyBooterMode = false;

        /// <summary>
        /// The single worker. Handlers that touch the device return at once while it is alive.
        /// </summary>
        private Thread myThread;
        /// <summary>
        /// Assigned in Deploy_Load; every path that restores the window height goes through it.
        /// </summary>
        private SetValue setdefaultheight;

        /// <summary>
        /// Polls USB up to 15 times, 500 ms apart (about 7.5 s), and prints a dot per attempt. A
        /// board that gives monitor info is in TinyBooter. OK returns true, which skips the serial
        /// stage; Cancel returns false with the flag set, so isReadyToUpdate stops. No board, or
        /// null monitor info, returns false with the flag clear, and the serial bootloader is tried
        /// next.
        /// </summary>
        private bool ConnectToTinyBooter()
        {
            MFDevice _device = null;
            _resetTimer_Start = 15;

            while ((_resetTimer_Start > 0) && (_device == null))
            {
                _device = ConnectToSelectedDevice(false);
                // After a multiple-device result the countdown is 0, so this makes it -1 and the
                // loop ends.
                --_resetTimer_Start;
                DumpToOutput(".", false);
                Thread.Sleep(500);

            }
            if (_device != null)
            {
                OemMonitorInfo _moniter_Inf = _device.GetOemMonitorInfo();
                if (_moniter_Inf != null)
                {
                    _tinyBooterversion_Installed = _moniter_Inf.Version.ToString();
                    if (DialogResult.OK != MessageBox.Show("Device is in TinyBooter mode. version: " + _tinyBooterversion_Installed + ". Do you want to update firmware?",
                                            "G120 Updater",
                                            MessageBoxButtons.OKCancel,
                                            MessageBoxIcon.Question))
                    {
                        deviceInTinyBooterMode = true;
                        DumpToOutput("Device is in TinyBooter mode version: " + _tinyBooterversion_Installed, true, true);
                        return false;
                    }
                    else
                    {
                        deviceInTinyBooterMode = true;
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
                return false;
        }

        /// <summary>
        /// Worker body. It loads TinyBooter unless the board is already in it, waits up to 15 s for
        /// the board on USB, logs the TinyBooter version, deploys the firmware and raises
        /// EndThreadEvent. Every failure path restores the window height through Invoke. The exit
        /// code is set to 0 only when the whole sequence succeeds.
        /// </summary>
        private void UpdateThread()
        {
            try
            {
                bool result;
                if (deviceInTinyBooterMode == false)
                {
                    result = UpdateTinyBooter();
                }
                else
                    result = true;

                if (!result)
                {
                    this.Invoke(setdefaultheight, defaulSrceenHight); // Set defaul window height from function thread
                    return;
                }

                MFDevice _device = null;
                _resetTimer_Start = 15;

                // The cached connection is dropped so the polling below enumerates afresh and
                // finds the rebooted board.
                DisconnectFromSelectedDevice();

                // Up to 15 tries one second apart; the sleep comes first so the board has time to
                // come back.
                while ((_resetTimer_Start > 0) && (_device == null))
                {
                    Thread.Sleep(1000);
                    _device = ConnectToSelectedDevice(false);
                    --_resetTimer_Start;
                }

                if (_device == null)
                {
                    // Skipped when several boards were seen, because ConnectToSelectedDevice has
                    // already reported that.
                    if (numEMXConnected <= 1)
                        DumpToOutput("No response from device ", true, Color.Red);
                    MessageBox.Show("The USB driver may not have installed correctly. Re-installing the USB driver may solve this problem.", "G120 Updater", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    this.Invoke(setdefaultheight, defaulSrceenHight); // Set defaul window height from function thread
                    return;
                }

                // The TinyBooter version is read only after a fresh load; when the board was
                // already in TinyBooter the version was logged earlier.
                if (!deviceInTinyBooterMode)
                {
                    OemMonitorInfo _moniter_Inf = _device.GetOemMonitorInfo();
                    if (_moniter_Inf != null)
                    {
                        _tinyBooterversion_Installed = _moniter_Inf.Version.ToString();
                        DumpToOutput("TinyBooter updated sucessfully. Version number: " + _tinyBooterversion_Installed, true, true);
                    }
                }

                // UpdateFirmware opens its own connection, so this one is released first.
                DisconnectFromSelectedDevice();
                DumpToOutput("Updating Firmware. Please wait... ");
                bool _updatefirmware = UpdateFirmware();

                this.Invoke(setdefaultheight, defaulSrceenHight); // Set defaul window height from function thread

                if (!_updatefirmware)
                {
                    DisconnectFromSelectedDevice();
                    return;
                }
                _device = null;

                // Runs WaitingForReboot on this thread before the exit code is set.
                this.EndThreadEvent();

                Program.SetExitCode(0);
            }
            catch (ThreadAbortException ex)
            {
                _debugError = ex.ToString();
                this.Invoke(setdefaultheight, defaulSrceenHight); // Set defaul window height from function thread
                DisconnectAll();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
                DumpToOutput("Error while connecting to the device. Try again! ");
                _debugError = ex.ToString();
                this.Invoke(setdefaultheight, defaulSrceenHight); // Set defaul window height from function thread
                DisconnectAll();
            }
        }

        /// <summary>
        /// Created on first use and reused by later updates.
        /// </summary>
        private WaitingForm waitingForm;
        /// <summary>
        /// Drops the connection, shows the waiting form modally (this thread blocks until it
        /// closes), then tries one connection. A board that answers gets its build version logged;
        /// otherwise wiring advice is logged in red. Either way the connection is closed and the
        /// height restored.
        /// </summary>
        private void WaitingForReboot()
        {
            try
            {
                _resetTimer_Start = 15;
                DisconnectFromSelectedDevice();
                if (waitingForm == null)
                {
                    waitingForm = new WaitingForm();
                }
                waitingForm.ShowDialog();


                MFDevice _device = ConnectToSelectedDevice(false);

                //Get firmware version installled
                if (_device != null)
                {
                    _firmwareversion_Installed = _device.MFDeviceInfo.SolutionBuildVersion.ToString();
                    DumpToOutput("Firmware updated sucessfully. Version number: " + _firmwareversion_Installed, true, true);
                    DumpToOutput("Updating TinyBooter and Firmware is complete! \n\n", true, true);
                }
                else
                {
                    DumpToOutput("Update of TinyBooter and Firmware is complete, but no response from device was received.", true, Color.Red);
                    DumpToOutput("Double check that you have connected a wire between P2.1 to 3.3V.", true, Color.Red);
                    DumpToOutput("To make sure the new firmware is working properly, connect the wire and reset G120.\n\n\n", true, Color.Red);
                }

                DisconnectFromSelectedDevice();
                this.Invoke(setdefaultheight, defaulSrceenHight); // Set defaul window height from function thread

            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
                DumpToOutput("Error while connecting to the device. Try again! ");
                _debugError = ex.ToString();
                this.Invoke(setdefaultheight, defaulSrceenHight); // Set defaul window height from function thread
                DisconnectAll();
            }
        }

        /// <summary>
        /// Window sizes at 96 DPI, rescaled in Deploy_Load. The progress group starts at y 569 in
        /// the client area, so the default height mostly hides it and the extra height shows it.
        /// </summary>
        private int defaulSrceenHight = 592;
        private int extraSrceenHight = 645;
        private int defaultscreenWidth = 979;

        /// <summary>
        /// Only 120 DPI changes the ratios; any other DPI keeps 1.
        /// </summary>
        float currentDPI = 96; // Default windows DPI
        float FontRatioWidth = 1; // DPI =  96: 1
        float FontRatioHeight = 1; // DPI =  96: 1

        private ToolTip toolTip = new ToolTip();
        /// <summary>
        /// Setup order: DPI scaling, the end-of-update hookup, tooltips, SDK folders from the
        /// registry or fixed fallbacks, preloading files from those folders, the default erase
        /// option, the window size and setdefaultheight. The delegate is null until this has run.
        /// </summary>
        private void Deploy_Load(object sender, EventArgs e)
        {
            Graphics g = this.CreateGraphics();
            // Example: at 120 DPI the heights become 592 × 1.23 = 728 and 645 × 1.23 = 793, and
            // the width becomes 979 × 1.33 = 1302, after truncation.
            currentDPI = g.DpiX;

            if (currentDPI == 120)
            {
                FontRatioWidth = 1.33f;
                FontRatioHeight = 1.23f;
            }

            defaulSrceenHight = (int)(592 * FontRatioHeight);
            extraSrceenHight = (int)(645 * FontRatioHeight);
            defaultscreenWidth = (int)(979 * FontRatioWidth);

            EndThreadEvent += new EndThreadDelegate(EMXUpdater_EndThreadEvent);

            this.tb_tinybooter.Text = "";
            this.tb_firmware.Text = "";
            this.toolTip.InitialDelay = 1;
            this.toolTip.SetToolTip(this.tb_firmware,
                     "This is usually under C:\\Program Files (x86)\\RENVABEX Electronics\\RENVABEX Premium NETMF v4.2 SDK\\G120\\Firmware");
            this.toolTip.SetToolTip(this.tb_tinybooter,
                     "This is usually under C:\\Program Files (x86)\\RENVABEX Electronics\\RENVABEX Premium NETMF v4.2 SDK\\G120\\Firmware\\TinyBooter");

            string sdkRegistryKey = "SOFTWARE\\Wow6432Node\\Microsoft\\.NETMicroFramework\\v4.2\\AssemblyFoldersEx\\RENVABEX Premium NETMF v4.2 SDK";
            // A 32-bit system uses the key without the Wow6432Node level.
            if (Environment.Is64BitOperatingSystem == false)
                sdkRegistryKey = "SOFTWARE\\Microsoft\\.NETMicroFramework\\v4.2\\AssemblyFoldersEx\\RENVABEX Premium NETMF v4.2 SDK";
            String value = NETUtil.AccessRegister.FindRegisterValue(sdkRegistryKey, 0);
            if (value != null)
            {
                // The last 10 characters of the registry value are replaced with "G120". Example:
                // "D:\SDK\abcdefghij" becomes "D:\SDK\G120".
                value = value.Substring(0, value.Length - 10) + "G120";
                pathTinyBooterFile = value + "\\Firmware\\TinyBooter";
                pathFirmwareFile = value + "\\Firmware";
            }
            else
            {
                pathTinyBooterFile = "C:\\Program Files (x86)\\RENVABEX Electronics\\RENVABEX Premium NETMF v4.2 SDK\\G120\\Firmware\\TinyBooter";
                pathFirmwareFile = "C:\\Program Files (x86)\\RENVABEX Electronics\\RENVABEX Premium NETMF v4.2 SDK\\G120\\Firmware";
            }

            // At first the text boxes hold folders; AddFileToBox then replaces them with a file
            // path and a hex list.
            if (Directory.Exists(pathTinyBooterFile))
            {
                this.tb_tinybooter.Text = pathTinyBooterFile;
            }
            else
                this.tb_tinybooter.Text = "Select TinyBooter file: This file usually has RENVABEX extension (*.RENVABEX) ";

            if (Directory.Exists(pathFirmwareFile))
            {
                this.tb_firmware.Text = pathFirmwareFile;
            }
            else
                this.tb_firmware.Text = "Select Firmware files: These files usually have HEX extension (*.HEX) ";

            AddFileToBox();

            // Erasing all is checked by default at start.
            checkBoxErase.Checked = true;

            this.Width = defaultscreenWidth; // Set defaul window Width from function thread
            this.Height = defaulSrceenHight; // Set defaul window height from function thread

            setdefaultheight = SetDefaultSizeHeight;

            richTextBoxOutput.LinkClicked += richTextBoxOutput_LinkClicked;
        }

        /// <summary>
        /// Opens links clicked in the log with IExplore.exe.
        /// </summary>
        void richTextBoxOutput_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            Process.Start("IExplore.exe", e.LinkText);
        }

        /// <summary>
        /// Uses the text boxes as folders. For the TinyBooter folder every matching image is read
        /// and written into the box, so the last one listed wins. The firmware folder is loaded
        /// through AddFirmwareFileToList(null). Placeholder texts are not folders, so those steps
        /// are skipped.
        /// </summary>
        void AddFileToBox()
        {
            if (Directory.Exists(this.tb_tinybooter.Text))
            {
                DirectoryInfo directory = new DirectoryInfo(this.tb_tinybooter.Text);
                foreach (FileInfo file in directory.GetFiles("*.RENVABEX"))
                {
                    this.tb_tinybooter.Text = file.FullName;
                    _tinybooterData = ReadFile(this.tb_tinybooter.Text);
                }
            }
            if (Directory.Exists(this.tb_firmware.Text))
            {
                AddFirmwareFileToList(null);
            }
        }

        /// <summary>
        /// Reads the whole file. Read may return fewer bytes than asked for, so the loop continues
        /// until it returns 0. The length is cast to int, and the stream is closed in finally on
        /// every path. An empty file gives an empty array.
        /// </summary>
        byte[] ReadFile(string filePath)
        {
            FileStream SourceStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);

            try
            {
                int length = (int)SourceStream.Length;
                byte[] output = new byte[length];
                int position = 0, bytesRead;

                while ((bytesRead = SourceStream.Read(output, position, length - position)) > 0)
                {
                    position += bytesRead;
                }
                return output;
            }
            finally
            {
                SourceStream.Close();
            }
        }

        /// <summary>
        /// Checks the TinyBooter path now in its text box, then each hex file and each sig file for
        /// the first totalfile pairs. Sig files beyond totalfile are not checked, and with
        /// totalfile 0 only the TinyBooter file is checked.
        /// </summary>
        private bool IsFileTinyBooterAndFirmwareExist()
        {
            if (File.Exists(this.tb_tinybooter.Text) == false)
            {
                MessageBox.Show("TinyBooter image file does not exist! ",
                                "FEZ Spider Mainboard Updater",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Exclamation);
                this.tb_tinybooter.Focus();
                this.tb_tinybooter.SelectAll();
                return false;
            }

            for (int i = 0; i < totalfile; i++)
            {
                if (File.Exists(hexfiles[i]) == false)
                {
                    MessageBox.Show(hexfiles[i] + "\ndoesn't exist.", "Error ", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    this.tb_firmware.Focus();
                    this.tb_firmware.SelectAll();
                    return false;
                }
            }

            for (int i = 0; i < totalfile; i++)
            {
                if (File.Exists(sigfiles[i]) == false)
                {
                    MessageBox.Show(sigfiles[i] + "\ndoesn't exist.", "Error ", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    this.tb_firmware.Focus();
                    this.tb_firmware.SelectAll();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks the sig/hex counts, then that every file exists, then looks for a board already in
        /// TinyBooter on USB. Only when there is none does it open the bootloader serial port. A true
        /// return leaves deviceInTinyBooterMode set, or _portCOM open and set up for UpdateTinyBooter.
        /// </summary>
        private bool isReadyToUpdate()
        {
            int number_of_sig_file = 0;

            // The arrays are filled from index 0, so the first null marks the number of .sig files
            // stored. Example: three .sig files with two matching hex files give 3 > 2, which is
            // only a warning.
            for (number_of_sig_file = 0; number_of_sig_file < sigfiles.Length; number_of_sig_file++)
            {
                if (sigfiles[number_of_sig_file] == null) break;
            }


            if (number_of_sig_file > totalfile)
            {
                //sigfile is larger hex so it is warning only
                if(System.Windows.Forms.DialogResult.OK != MessageBox.Show("You selected:\n -" + totalfile + " HEX file(s)" + 
                                                                       "\n -"+ number_of_sig_file + " SIG file(s)"+
                                                                       "\nThe total number of Sig files is larger than the total number of Hex files. Are you sure you want to continue?",
                                                                       "Warning!",
                                                                       MessageBoxButtons.OKCancel,
                                                                       System.Windows.Forms.MessageBoxIcon.Warning))
                {
                    return false;
                }
            }
            else if (number_of_sig_file < totalfile)
            {
                //sigfile is less than hexfile so error
                MessageBox.Show("You selected:\n -" + totalfile + " HEX file(s)" +
                                "\n -" + number_of_sig_file + " SIG file(s)"+
                                "\nThe total number of Hex files is larger than the total number of Sig files",
                                "Error ",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Stop);
                return false;
            }

            if (IsFileTinyBooterAndFirmwareExist() == false)
            {
                return false;
            }

            // A board already in TinyBooter, accepted by the user, needs no serial port.
            if (ConnectToTinyBooter())
                return true;
            // The user declined at the TinyBooter prompt.
            if (deviceInTinyBooterMode)
                return false;

            if (!ConnectedToBootLoader())
            {
               
                // Skipped when several serial ports matched, because that has already been
                // reported.
                if (numSerialCOMconnected <= 1)
                DumpToOutput("Can not connect to the device! Make sure RENVABEX Bootloader Interface driver is installed, then try to follow steps  1 to 4 again,\n or visit http://wiki.example/index.php?title=Firmware_Update for information on how to update manually.\n", true, Color.Red);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Connects, logs the Ping result, then logs the monitor info only when it is present and
        /// valid. Errors are logged and the connection is released.
        /// </summary>
        private void buttonPing_Click(object sender, EventArgs e)
        {
            try
            {
                using (MFDevice _device = ConnectToSelectedDevice(false))
                {
                    if (_device != null)
                    {
                        DumpToOutput("Connecting... " + (_device.Ping()).ToString());

                        OemMonitorInfo _moniter_Inf = _device.GetOemMonitorInfo();
                        if ((_moniter_Inf != null) && (_moniter_Inf.Valid == true))
                        {
                            DumpToOutput(_moniter_Inf.ToString());
                        }
                        DisconnectFromSelectedDevice();
                    }
                    else if (numEMXConnected <= 1)
                        DumpToOutput("No response from device ");
                }
            }
            catch (Exception ex)
            {
                DumpToOutput("Error while connecting to the device. Try again! ");
                _debugError = ex.ToString();
                DisconnectFromSelectedDevice();
            }
        }

        /// <summary>
        /// Worker body for the erase menu item. Only the deployment area is erased, with progress
        /// through device_OnProgress. The window height is restored on every path and the
        /// connection is released at the end.
        /// </summary>
        private void EraseManagedApp()
        {
            try
            {
                using (MFDevice _device = ConnectToSelectedDevice(false))
                {
                    if (_device != null)
                    {
                        _device.OnProgress += new MFDevice.OnProgressHandler(device_OnProgress);
                        _device.Erase(new EraseOptions[] { EraseOptions.Deployment });
                        DumpToOutput("Done! ", false);
                        this.Invoke(setdefaultheight, defaulSrceenHight); // Set defaul window height from function thread
                    }
                    else
                    {
                        if (numEMXConnected <= 1)
                            DumpToOutput("No response from device ");
                        this.Invoke(setdefaultheight, defaulSrceenHight); // Set defaul window height from function thread
                    }
                }
            }
            catch (ThreadAbortException ex)
            {
                this.Invoke(setdefaultheight, defaulSrceenHight); // Set defaul window height from function thread
                _debugError = ex.ToString();
            }
            catch (Exception ex)
            {
                this.Invoke(setdefaultheight, defaulSrceenHight); // Set defaul window height from function thread
                DumpToOutput("Error while connecting to the device. Try again! ");
                _debugError = ex.ToString();
            }
            this.Invoke(setdefaultheight, defaulSrceenHight); // Set defaul window height from function thread
            DisconnectFromSelectedDevice();
        }

       private void aboutEMXUpdaterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _about = new About();
            // Centred on this form. For a form at (100, 50), 979 x 592, and a dialog 300 x 130:
            // X = 100 + 489 - 150 = 439, Y = 50 + 296 - 65 = 281.
            _about.SetDesktopLocation(this.Location.X + this.Width / 2 - _about.Width / 2, this.Location.Y + this.Height / 2 - _about.Height / 2);
            _about.ShowDialog();
        }

        /// <summary>
        /// Does nothing while a worker runs; otherwise it reuses the ping routine on the UI thread.
        /// </summary>
        private void pingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if ((myThread != null) && (myThread.IsAlive == true)) return;
            buttonPing_Click(null, null);
        }

        /// <summary>
        /// "Erasing..." is logged before the confirmation, so cancelling adds "Cancel!" to the same
        /// line. Confirming enlarges the window and starts EraseManagedApp as the worker.
        /// </summary>
        private void eraseMyApplicationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if ((myThread != null) && (myThread.IsAlive == true)) return;
            DumpToOutput("Erasing... ");
            if (DialogResult.OK != MessageBox.Show("The managed application will be deleted. Are you sure you want to continue?", "G120 Updater", MessageBoxButtons.OKCancel))
            {
                DumpToOutput("Cancel! ", false);
                this.Invoke(setdefaultheight, defaulSrceenHight); // Set defaul window height from function thread
                DisconnectFromSelectedDevice();
                return;
            }
            this.Height = extraSrceenHight; // Set window height to view Title and Progress bar
            myThread = new Thread(new ThreadStart(EraseManagedApp));
            myThread.Start();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Reads the build version on the UI thread. Refused while a worker runs; the connection is
        /// released on both paths.
        /// </summary>
        private void toolStripMenuItem2_Click(object sender, EventArgs e)
        {
            if ((myThread != null) && (myThread.IsAlive == true)) return;
            using (MFDevice _device = ConnectToSelectedDevice(false))
            {
                try
                {
                    if (_device != null)
                    {
                        _firmwareversion_Installed = _device.MFDeviceInfo.SolutionBuildVersion.ToString();
                        DumpToOutput("Firmware Version: " + _firmwareversion_Installed, true, true);
                    }
                    else if (numEMXConnected <= 1)
                        DumpToOutput("No response from device ");

                    DisconnectFromSelectedDevice();
                }
                catch (Exception ex)
                {
                    _debugError = ex.ToString();
                    DisconnectFromSelectedDevice();
                    return;
                }
            }
        }

        /// <summary>
        /// Cancels the worker. Cancelling is refused while erasing. The worker is suspended while
        /// the question is shown; OK aborts it and closes every connection, while Cancel lets it go
        /// on.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            if (isErasing)
            {
                MessageBox.Show("Cannot cancel progress while erasing... ");
                return;
            }

            if ((myThread != null) && (myThread.IsAlive == true))
            {
                // The worker stops wherever it is, possibly in the middle of a transfer, until it
                // is resumed or aborted.
                myThread.Suspend();

                DialogResult dialogResult = MessageBox.Show("The device MAY NOT function correctly if the update process is aborted. Are you sure you want to continue? ", "G120 Updater", MessageBoxButtons.OKCancel);
                if (dialogResult == DialogResult.OK)
                {
                    DumpToOutput("Cancel! ", false);

                    this.Invoke(setdefaultheight, defaulSrceenHight); // Set defaul window height from function thread
                    try
                    {

                        if ((myThread != null) && (myThread.IsAlive == true))
                        {
                            // Resume comes before Abort because aborting a suspended thread raises
                            // ThreadStateException in the caller instead of stopping the worker.
                            myThread.Resume();
                            myThread.Abort();
                        }
                        myThread = null;
                        DisconnectFromSelectedDevice();
                        DisconnectAll();
                    }
                    catch (Exception)
                    {
                        // If cleanup throws, the references are still cleared so a new update can
                        // start.
                        myThread = null;
                        _portCOM = null;
                        DisconnectFromSelectedDevice();
                    }
                }
                else
                    myThread.Resume();
            }
        }

        /// <summary>
        /// Reads the USB configuration, changes only its Name and writes it back, then releases the
        /// connection.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            using (MFDevice _device = ConnectToSelectedDevice(false))
            {
                if (_device == null) return;
                MFUsbConfiguration usbConfig = new MFUsbConfiguration(_device);

                usbConfig.Load();
                usbConfig.Name = "AA";
                usbConfig.Save();
                DisconnectFromSelectedDevice();
            }
        }

        /// <summary>
        /// Opens the fixed help page in IExplore.exe.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("IExplore.exe", "http://wiki.example/index.php?title=Firmware_Update");
        }
    }
}
