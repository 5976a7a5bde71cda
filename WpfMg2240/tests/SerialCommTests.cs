/*
 * Runs SerialComm against a socat pseudo-terminal pair, with a SerialPort playing the device on
 * the far end. It checks that hex goes out as raw bytes, that a reply arriving in two pieces is
 * delivered once as one hex string, and that text gets a line ending. It needs socat on the path.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using WpfMg2240.cls;
using Xunit;

namespace WpfMg2240.Tests
{
    /// <summary>
    /// socat links two pseudo-terminals: SerialComm opens one end, the test plays the device on
    /// the other.
    /// </summary>
    public class SerialCommTests : IDisposable
    {
        private readonly string folder = Directory.CreateTempSubdirectory().FullName;
        private readonly Process socat;
        private readonly string programEnd, deviceEnd;

        public SerialCommTests()
        {
            programEnd = Path.Combine(folder, "program");
            deviceEnd = Path.Combine(folder, "device");
            // link= makes socat create the two paths as links to its terminals; raw,echo=0 passes
            // bytes unchanged and echoes nothing back.
            socat = Process.Start("socat", $"pty,raw,echo=0,link={programEnd} pty,raw,echo=0,link={deviceEnd}");
            // Polls up to 100 times, 50 ms apart (about 5 s), for both links. If they never
            // appear, the test fails later at Open.
            for (int i = 0; i < 100 && !(File.Exists(programEnd) && File.Exists(deviceEnd)); i++)
                Thread.Sleep(50);
        }

        public void Dispose()
        {
            socat.Kill();
            socat.WaitForExit();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ProbeGoesOutAsBytesAndReplyArrivesWholeAsHex()
        {
            using SerialPort device = new SerialPort(deviceEnd, 115200) { ReadTimeout = 5000 };
            device.Open();
            SerialComm comm = new SerialComm();
            TaskCompletionSource<string> received = new TaskCompletionSource<string>();
            Assert.True(comm.openSerial(programEnd, 115200));
            comm.receiveString += data => received.TrySetResult(data);

            comm.sendData("930055", true);
            byte[] sent = new byte[3];
            // Read can return fewer bytes than asked for, so the loop keeps adding until all three
            // have arrived.
            for (int n = 0; n < 3;)
                n += device.Read(sent, n, 3 - n);
            Assert.Equal(new byte[] { 0x93, 0x00, 0x55 }, sent);

            // A version reply: 13 bytes, the version at characters 14-17 and the date at 18-23.
            byte[] reply = Convert.FromHexString("93000D00000000010A19031655");
            // The 100 ms pause splits the 13 bytes into arrivals of 7 and 6. TrySetResult keeps
            // only the first event, so an event for the first piece alone would fail the
            // comparison below.
            device.Write(reply, 0, 7);
            Thread.Sleep(100);
            device.Write(reply, 7, reply.Length - 7);

            Assert.True(received.Task.Wait(5000));
            Assert.Equal("93000D00000000010A19031655", received.Task.Result);

            // Text sends end with a carriage return and a line feed.
            comm.sendData("AT", false);
            byte[] line = new byte[4];
            for (int n = 0; n < 4;)
                n += device.Read(line, n, 4 - n);
            Assert.Equal("AT\r\n", System.Text.Encoding.ASCII.GetString(line));
            comm.closeSerial();
        }
    }
}
