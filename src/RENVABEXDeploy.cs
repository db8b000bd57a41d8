using System.IO;
using System.IO.Ports;

namespace G120_Updater
{
    /// <summary>
    /// Commands of the RENVABEX boot loader, over its serial port: erase ('E') and load ('X').
    /// </summary>
    public class RENVABEXDeploy
    {
        public delegate void ProcessEventHandle(int value, int total, string text, string caption, bool isProcessDone);
        public event ProcessEventHandle RENVABEXProcessEventHandle;

        private SerialPort _port;

        public RENVABEXDeploy(SerialPort port)
        {
            _port = port;
        }

        /// <summary>
        /// The board answers the number of its sectors and CR, then one '.' per sector erased,
        /// then CR. Each dot raises a progress event; the last event carries the text to log.
        /// </summary>
        public void EraserData()
        {
            _port.Write("E");
            int sectors = int.Parse(ReadUntilCR());
            for (int i = 1; i <= sectors; i++)
            {
                if (_port.ReadByte() != '.')
                    throw new IOException("Unexpected answer while erasing");
                OnProcess(i, sectors, "Erasing sector " + i + " of " + sectors, false);
            }
            ReadUntilCR();
            OnProcess(sectors, sectors, "Erased " + sectors + " sectors ", true);
        }

        /// <summary>
        /// Sends the load command, then the image through the XModem sender.
        /// </summary>
        public void LoadFirmware(XModem xmodem, byte[] data)
        {
            _port.Write("X");
            xmodem.Send(data);
        }

        private string ReadUntilCR()
        {
            string s = "";
            int b;
            while ((b = _port.ReadByte()) != 0x0D)
                s += (char)b;
            return s;
        }

        private void OnProcess(int value, int total, string text, bool isProcessDone)
        {
            if (RENVABEXProcessEventHandle != null)
                RENVABEXProcessEventHandle(value, total, text, "Erase", isProcessDone);
        }
    }
}
