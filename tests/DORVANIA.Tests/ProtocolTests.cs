/*
 * Checks the serial protocol pieces: the CRC appended to outgoing data, trimming of trailing bytes
 * and stray text from replies, and the config_picture JSON. It also runs full exchanges with the
 * COM3 device, which writes received binaries under Ui.Dir. Exchange tests log in with the
 * connection command first and run each async call to completion through Run. Their finally blocks
 * cancel GlobalSettings' token and close its connection. Private members are reached by
 * reflection.
 */
using System.Reflection;
using System.Text;
using DORVANIA.Enum;
using DORVANIA.Services;
using Newtonsoft.Json.Linq;
using static DORVANIA.Helpers.EPDCommunicatorHelper;

namespace DORVANIA.Tests
{
    public class ProtocolTests
    {
        [Fact]
        public void CalculateCrcAppendsTheStandardCrc32MostSignificantFirst()
        {
            byte[] data = Encoding.ASCII.GetBytes("123456789");

            // 0xCBF43926 is the standard CRC-32 check value for "123456789"; it is appended after
            // the data, most significant byte first.
            Assert.Equal(data.Concat(new byte[] { 0xCB, 0xF4, 0x39, 0x26 }), EPDCommunicator.CalculateCRC(data));
        }

        [Theory]
        [InlineData("{\"status\":\"pass\"}\u00ab\u00cd\u0012\u0034", "{\"status\":\"pass\"}")]
        [InlineData("{\"a\":1}\u0001}\u0002", "{\"a\":1}\u0001}")]
        [InlineData("no brace", "no brace")]
        public void RemoveCrcCutsAfterTheLastClosingBrace(string raw, string expected)
        {
            Assert.Equal(expected, new EPDCommunicator().RemoveCRC(raw));
        }

        [Theory]
        [InlineData("\u0012\u0034{\"status\":\"pass\"}", "{\"status\":\"pass\"}")]
        [InlineData("xx{a{b}c}", "{b}")]
        [InlineData("no brace", "")]
        [InlineData("{\"status\":\"pa", "")]
        [InlineData("{a}{b}", "")]
        public void FixIncompleteJsonKeepsTheInnermostObjectOrNothing(string input, string expected)
        {
            // Leading bytes are dropped and nested input keeps only the innermost {b}. Input with
            // no brace, an unclosed object or two sibling objects gives an empty string.
            MethodInfo fix = typeof(EPDCommunicator).GetMethod("FixIncompleteJson", BindingFlags.NonPublic | BindingFlags.Instance);

            Assert.Equal(expected, fix.Invoke(new EPDCommunicator(), new object[] { input }));
        }

        [Theory]
        [InlineData(0, 1)]
        [InlineData(3, 3600)]
        [InlineData(16, 86400)]
        [InlineData(20, 5)]
        public void ConfigPictureSetsSixteenFlagsWithTheFirstImageCountOn(int imageCount, int intervals)
        {
            // The first imageCount of the 16 flags are 1, so 20 sets all 16 and 0 sets none;
            // durations carries the interval unchanged.
            JObject config = JObject.Parse(ConfigPicture(imageCount, intervals));

            Assert.Equal("config_picture", (string)config["command"]);
            Assert.Equal(Enumerable.Range(0, 16).Select(i => i < imageCount ? 1 : 0), config["power_device_flags"].Select(f => (int)f));
            Assert.Equal(intervals, (int)config["durations"]);
        }

        [Fact]
        public void PicturePacketsReachTheDeviceInOrderAndAPictureBeyondTheConfigFails()
        {
            UARTProtocolService service = LogIn();
            try
            {
                byte[] first = Bytes(10000);
                byte[] second = Bytes(100);
                // Announces two pictures with interval 10; Item1 of the result must be true.
                Assert.True(Run(() => service.SendConfigAsync(ConfigPicture(2, 10), 15)).Item1);

                // The last argument is the picture index; 10000 bytes in 4096-byte packets make
                // three packets, the last one 1808 bytes.
                Assert.True(Run(() => service.SendPacketsAsync(first, BinaryTypeEnum.Picture, 4096, 1)));
                Assert.True(Run(() => service.SendPacketsAsync(second, BinaryTypeEnum.Picture, 4096, 2)));
                // The device writes each received picture to COM3/picture_n.bin under Ui.Dir, so
                // equal bytes prove both content and order.
                Assert.Equal(first, File.ReadAllBytes(Path.Combine(Ui.Dir, "COM3", "picture_1.bin")));
                Assert.Equal(second, File.ReadAllBytes(Path.Combine(Ui.Dir, "COM3", "picture_2.bin")));

                // A third picture goes beyond the two configured, so the send fails and no file
                // appears.
                Assert.False(Run(() => service.SendPacketsAsync(Bytes(100), BinaryTypeEnum.Picture, 4096, 3)));
                Assert.False(File.Exists(Path.Combine(Ui.Dir, "COM3", "picture_3.bin")));
            }
            finally
            {
                LogOut();
            }
        }

        [Fact]
        public void PreviewPacketsOfAnExactMultipleReachTheDevice()
        {
            UARTProtocolService service = LogIn();
            try
            {
                // 8192 bytes are exactly two 4096-byte packets, with no short tail packet.
                byte[] preview = Bytes(8192);
                Assert.True(Run(() => service.SendConfigAsync("{\"command\":\"config_preview\"}", 15)).Item1);

                Assert.True(Run(() => service.SendPacketsAsync(preview, BinaryTypeEnum.Preview, 4096)));
                Assert.Equal(preview, File.ReadAllBytes(Path.Combine(Ui.Dir, "COM3", "preview.bin")));
            }
            finally
            {
                LogOut();
            }
        }

        [Fact]
        public void AReplyIsKeptWhenItComesBeforeTheWaitAndItsCrcComesApart()
        {
            Ui.Start();
            GlobalSettings.Connect?.Close();
            EPDCommunicator link = new EPDCommunicator();
            Assert.True(link.ConnectEPDCommunicator("COM3", 115200));
            try
            {
                // Deliver on the private port object injects bytes as received data, here before
                // WaitForData is called.
                object port = typeof(EPDCommunicator).GetField("_serialPort", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(link);
                MethodInfo deliver = port.GetType().GetMethod("Deliver", BindingFlags.NonPublic | BindingFlags.Instance);
                byte[] reply = EPDCommunicator.CalculateCRC(Encoding.ASCII.GetBytes("{\"status\":\"pass\"}"));

                // The reply arrives in two chunks, the JSON first and its four CRC bytes after,
                // yet ReceivedJson must be the bare JSON.
                deliver.Invoke(port, new object[] { reply.Take(reply.Length - 4).ToArray() });
                deliver.Invoke(port, new object[] { reply.Skip(reply.Length - 4).ToArray() });
                link.WaitForData(TimeSpan.FromSeconds(1));

                Assert.Equal("{\"status\":\"pass\"}", link.ReceivedJson);
            }
            finally
            {
                link.Close();
            }
        }

        private static string ConfigPicture(int imageCount, int intervals)
        {
            MethodInfo config = typeof(UARTProtocolService).GetMethod("ConfigPictureJsonString", BindingFlags.NonPublic | BindingFlags.Instance);
            return (string)config.Invoke(new UARTProtocolService(), new object[] { imageCount, intervals });
        }

        private static UARTProtocolService LogIn()
        {
            Ui.Start();
            GlobalSettings.Connect?.Close();
            DeviceInfo.ComPort = "COM3";
            UARTProtocolService service = new UARTProtocolService();
            // Password 1234 opens the session that the following sends depend on.
            Assert.True(Run(() => service.SendConfigAsync("{\"command\":\"connection\",\"password\":\"1234\"}", 15)).Item1);
            return service;
        }

        private static void LogOut()
        {
            GlobalSettings.cancellationTokenSource?.Cancel();
            GlobalSettings.Connect?.Close();
        }

        private static T Run<T>(Func<Task<T>> exchange)
        {
            // Task.Run starts the exchange on a pool thread without the test thread's WindowsForms
            // context, so blocking on its result cannot deadlock that context.
            return Task.Run(exchange).GetAwaiter().GetResult();
        }

        private static byte[] Bytes(int length)
        {
            byte[] bytes = new byte[length];
            // Seeding Random with the length makes the data repeatable for each size.
            new Random(length).NextBytes(bytes);
            return bytes;
        }
    }
}
