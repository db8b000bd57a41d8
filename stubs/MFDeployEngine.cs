// Stand-in for the MFDeploy engine and the board on USB: no package serves the engine and there is
// no USB board here. Each board is played from its folder (see README); only the members that the
// form calls are here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Stubs;

namespace Microsoft.NetMicroFramework.Tools.MFDeployTool.Engine
{
    public enum TransportType { USB }

    public enum EraseOptions { Deployment }

    public enum PingConnectionType { TinyCLR, TinyBooter }

    public class MFPortDefinition
    {
        internal readonly string Folder;

        internal MFPortDefinition(string folder)
        {
            Folder = folder;
        }
    }

    public class MFDeploy
    {
        /// <summary>
        /// A board is on USB when it holds a TinyBooter image and does not wait in its boot loader.
        /// </summary>
        public IList<MFPortDefinition> EnumPorts(TransportType[] types)
        {
            return Boards.All()
                .Where(b => File.Exists(Path.Combine(b, "TinyBooter.bin")) && !File.Exists(Path.Combine(b, "serial")))
                .Select(b => new MFPortDefinition(b)).ToList();
        }

        public MFDevice Connect(MFPortDefinition port)
        {
            return File.Exists(Path.Combine(port.Folder, "TinyBooter.bin")) ? new MFDevice(port.Folder) : null;
        }
    }

    public class MFDeviceInfo
    {
        public Version SolutionBuildVersion { get; internal set; }
    }

    public class OemMonitorInfo
    {
        public Version Version { get; internal set; }
        public bool Valid { get; internal set; }

        public override string ToString()
        {
            return "TinyBooter version: " + Version;
        }
    }

    public class MFDevice : IDisposable
    {
        public delegate void OnProgressHandler(long value, long total, string status);
        public event OnProgressHandler OnProgress;

        internal readonly string Folder;

        internal MFDevice(string folder)
        {
            Folder = folder;
        }

        private string Clr
        {
            get { return Path.Combine(Folder, "clr"); }
        }

        public PingConnectionType Ping()
        {
            return File.Exists(Clr) ? PingConnectionType.TinyCLR : PingConnectionType.TinyBooter;
        }

        /// <summary>
        /// Only TinyBooter answers; null while the firmware runs.
        /// </summary>
        public OemMonitorInfo GetOemMonitorInfo()
        {
            if (File.Exists(Clr))
                return null;
            Version version = VersionIn(Path.Combine(Folder, "TinyBooter.bin"));
            return new OemMonitorInfo { Version = version ?? new Version(0, 0, 0, 0), Valid = version != null };
        }

        public MFDeviceInfo MFDeviceInfo
        {
            get
            {
                Version version = File.Exists(Clr) ? FirmwareImages().Select(VersionIn).FirstOrDefault(v => v != null) : null;
                return new MFDeviceInfo { SolutionBuildVersion = version ?? VersionIn(Path.Combine(Folder, "TinyBooter.bin")) };
            }
        }

        /// <summary>
        /// Reads the Motorola S-records of hexFile into &lt;name&gt;.bin, laid out from its lowest
        /// address. False, with nothing written, for a missing signature file or a malformed record
        /// or checksum. The S7/S8/S9 start address comes back in entryPoint.
        /// </summary>
        public bool Deploy(string hexFile, string signatureFile, ref uint entryPoint)
        {
            if (!File.Exists(signatureFile))
                return false;
            string name = Path.GetFileNameWithoutExtension(hexFile);
            string[] lines = File.ReadAllLines(hexFile);
            var records = new List<KeyValuePair<uint, byte[]>>();
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (line.Length == 0)
                    continue;
                int type = (line.Length > 1 && line[0] == 'S') ? "0123456789".IndexOf(line[1]) : -1;
                byte[] bytes = (type >= 0) ? RecordBytes(line) : null;
                int addressLength = (type >= 0) ? "2234023432"[type] - '0' : 0;
                if (bytes == null || addressLength == 0 || bytes.Length < addressLength + 2)
                    return false;
                uint address = 0;
                for (int b = 1; b <= addressLength; b++)
                    address = (address << 8) | bytes[b];
                if (type >= 1 && type <= 3)
                    records.Add(new KeyValuePair<uint, byte[]>(address, bytes.Skip(1 + addressLength).Take(bytes.Length - addressLength - 2).ToArray()));
                else if (type >= 7)
                    entryPoint = address;
                if (OnProgress != null && (i % Math.Max(1, lines.Length / 100) == 0 || i == lines.Length - 1))
                    OnProgress(i + 1, lines.Length, "Deploying " + name);
            }
            uint start = records.Count > 0 ? records.Min(r => r.Key) : 0;
            byte[] image = Enumerable.Repeat((byte)0xFF, records.Count > 0 ? (int)(records.Max(r => r.Key + r.Value.Length) - start) : 0).ToArray();
            foreach (var record in records)
                Array.Copy(record.Value, 0, image, record.Key - start, record.Value.Length);
            File.Delete(Clr);
            File.WriteAllBytes(Path.Combine(Folder, name + ".bin"), image);
            return true;
        }

        /// <summary>
        /// Starts the firmware, where firmware is deployed.
        /// </summary>
        public bool Execute(uint entryPoint)
        {
            if (!FirmwareImages().Any())
                return false;
            File.WriteAllText(Clr, "");
            return true;
        }

        public bool Erase(params EraseOptions[] options)
        {
            foreach (EraseOptions option in options)
            {
                if (OnProgress != null)
                    OnProgress(0, 1, "Erasing " + option);
                File.Delete(Path.Combine(Folder, option + ".bin"));
                if (OnProgress != null)
                    OnProgress(1, 1, "Erasing " + option);
            }
            return true;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// The bytes of an S-record (count, address, data, checksum); null when they are not hex,
        /// the count is wrong, or the checksum is not the one's complement of their sum.
        /// </summary>
        private static byte[] RecordBytes(string line)
        {
            if (line.Length % 2 != 0 || !Regex.IsMatch(line.Substring(2), "^[0-9A-Fa-f]+$"))
                return null;
            byte[] bytes = new byte[(line.Length - 2) / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(line.Substring(2 + 2 * i, 2), 16);
            int sum = 0;
            for (int i = 0; i < bytes.Length - 1; i++)
                sum += bytes[i];
            return (bytes[0] == bytes.Length - 1 && (byte)~sum == bytes[bytes.Length - 1]) ? bytes : null;
        }

        /// <summary>
        /// Deployed firmware: every image but TinyBooter's and the managed application.
        /// </summary>
        private IEnumerable<string> FirmwareImages()
        {
            return Directory.GetFiles(Folder, "*.bin").OrderBy(f => f, StringComparer.Ordinal)
                .Where(f => Path.GetFileName(f) != "TinyBooter.bin" && Path.GetFileName(f) != "Deployment.bin");
        }

        /// <summary>
        /// The first n.n.n.n text in an image, or null.
        /// </summary>
        private static Version VersionIn(string image)
        {
            if (!File.Exists(image))
                return null;
            Match m = Regex.Match(Encoding.GetEncoding(28591).GetString(File.ReadAllBytes(image)), "\\d+\\.\\d+\\.\\d+\\.\\d+");
            return m.Success ? new Version(m.Value) : null;
        }
    }

    public class MFUsbConfiguration
    {
        private readonly string _file;

        public MFUsbConfiguration(MFDevice device)
        {
            _file = Path.Combine(device.Folder, "UsbName");
        }

        public string Name { get; set; }

        public void Load()
        {
            Name = File.Exists(_file) ? File.ReadAllText(_file).Trim() : "";
        }

        public void Save()
        {
            File.WriteAllText(_file, Name);
        }
    }
}
