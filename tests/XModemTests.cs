/*
 * Unit tests of the XModem sender over a pseudo-terminal opened through libc. The sender's
 * SerialPort uses the slave device and runs Send on a task. The test plays the receiver on the
 * master descriptor, writing control bytes and reading raw bytes. Sending 'C' asks for CRC mode.
 * The 100 bytes then fit in one 1029-byte block: STX, block number, its complement, 1024 data
 * bytes and two CRC bytes.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using G120_Updater;
using Xunit;

namespace UpdaterTests
{
    /// <summary>
    /// The XModem sender against a receiver that the test plays on the master side of a
    /// pseudo-terminal, the sender's port being its other side.
    /// </summary>
    public class XModemTests
    {
        /// <summary>
        /// Standard XModem control bytes: end of transmission, acknowledge, negative acknowledge
        /// and cancel.
        /// </summary>
        private const byte EOT = 0x04, ACK = 0x06, NAK = 0x15, CAN = 0x18;

        [DllImport("libc")] private static extern int posix_openpt(int flags);
        [DllImport("libc")] private static extern int grantpt(int fd);
        [DllImport("libc")] private static extern int unlockpt(int fd);
        [DllImport("libc")] private static extern IntPtr ptsname(int fd);
        [DllImport("libc")] private static extern int read(int fd, byte[] buffer, int count);
        [DllImport("libc")] private static extern int write(int fd, byte[] buffer, int count);
        [DllImport("libc")] private static extern int close(int fd);

        [Fact]
        public void A_block_that_the_board_refuses_is_sent_again()
        {
            Run(2000, (master, send) =>
            {
                Write(master, (byte)'C');
                byte[] block = Read(master, 1029);
                Write(master, NAK);
                // A NAK makes the sender send the same block again, byte for byte.
                Assert.Equal(block, Read(master, 1029));
                Write(master, ACK);
                Assert.Equal(new[] { EOT }, Read(master, 1));
                Write(master, ACK);
                Assert.True(send.Wait(5000));
                // The block starts with STX (0x02), block number 1 and its complement 0xFE,
                // followed by the data 0, 1, 2 and so on.
                Assert.Equal(new byte[] { 0x02, 1, 0xFE, 0, 1, 2 }, block.Take(6));
            });
        }

        [Fact]
        public void A_transfer_that_the_board_cancels_throws()
        {
            Run(2000, (master, send) =>
            {
                Write(master, (byte)'C');
                Read(master, 1029);
                Write(master, CAN);
                // Send throws IOException after CAN, and Task.Wait wraps it in an
                // AggregateException.
                var error = Assert.Throws<AggregateException>(() => send.Wait(5000));
                Assert.IsType<IOException>(error.InnerException);
            });
        }

        private static void Run(int timeout, Action<int, Task> receiver)
        {
            int master = posix_openpt(2 | 0x100); // O_RDWR | O_NOCTTY
            // grantpt and unlockpt must succeed before the slave device named by ptsname can be
            // opened.
            Assert.True(master >= 0 && grantpt(master) == 0 && unlockpt(master) == 0);
            try
            {
                // ReadTimeout, in milliseconds, limits how long the sender waits for each reply
                // from the receiver.
                using (var port = new SerialPort(Marshal.PtrToStringAnsi(ptsname(master)), 9600) { ReadTimeout = timeout })
                {
                    port.Open();
                    var xmodem = new XModem(port);
                    Task send = Task.Run(() => xmodem.Send(Enumerable.Range(0, 100).Select(i => (byte)i).ToArray()));
                    receiver(master, send);
                }
            }
            finally
            {
                close(master);
            }
        }

        private static void Write(int master, params byte[] bytes)
        {
            Assert.Equal(bytes.Length, write(master, bytes, bytes.Length));
        }

        private static byte[] Read(int master, int count)
        {
            var reading = Task.Run(() =>
            {
                byte[] bytes = new byte[count], one = new byte[1];
                // read blocks, so it runs on a task bounded to five seconds. It stops early if
                // read returns anything other than one byte, and any bytes not read are left as
                // zero.
                for (int got = 0; got < count && read(master, one, 1) == 1; got++)
                    bytes[got] = one[0];
                return bytes;
            });
            Assert.True(reading.Wait(5000), "the sender sent less than " + count + " bytes");
            return reading.Result;
        }
    }
}
