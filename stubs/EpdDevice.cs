// Stand-in for the EPD device at the other end of the serial link, used only in builds not made
// on Windows (DORVANIA.csproj compiles stubs/ there), reached through the SerialPort stand-in.
// It answers every message from what it receives: each message is a payload followed by its
// CRC-32 (most significant byte first); each reply is a JSON object plus its CRC-32.
//
// Settings, environment variables read once at start:
//   EPD_STANDIN_PORTS     ports with a device, comma-separated (default "COM3"; "" or "none": no device)
//   EPD_STANDIN_NAMES     device name per port, same order, the last one repeating (default "Peach-E73")
//   EPD_STANDIN_FW        firmware version (default "1.0.0")
//   EPD_STANDIN_PASSWORD  password at start (default "1234"); a changed one holds until the program ends
//   EPD_STANDIN_DIR       folder for what arrived (default "epd-standin" in the current directory):
//                         picture_<index>.bin, preview.bin, firmware.bin; with several ports, in a
//                         subfolder per port. While a file "unplugged" is in it, the device is pulled out.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DORVANIA.Stubs
{
    /// <summary>
    /// One stand-in device per configured port, kept for the life of the process.
    /// </summary>
    internal class EpdDevice
    {
        private static readonly string Folder = Setting("EPD_STANDIN_DIR", Path.Combine(Environment.CurrentDirectory, "epd-standin"));
        private static readonly string Firmware = Setting("EPD_STANDIN_FW", "1.0.0");
        private static readonly string[] Ports = Setting("EPD_STANDIN_PORTS", "COM3").Split(',').Select(p => p.Trim()).Where(p => p != "" && p != "none").ToArray();
        private static readonly Dictionary<string, EpdDevice> Devices = CreateDevices();

        private readonly object _lock = new object();
        private readonly string _name;
        private readonly string _folder;
        private string _password = Setting("EPD_STANDIN_PASSWORD", "1234");

        // The upload in progress: "picture", "preview", "firmware", or null for none.
        private string _upload;
        private int _pictureCount;
        private int _pictureIndex;
        private int _packetNo;
        private int _firmwareSize;
        private int _received;

        private EpdDevice(string name, string folder)
        {
            _name = name;
            _folder = folder;
        }

        /// <summary>
        /// True while the file "unplugged" is in the stand-in's folder.
        /// </summary>
        internal static bool Unplugged => File.Exists(Path.Combine(Folder, "unplugged"));

        /// <summary>
        /// The ports whose device is attached now.
        /// </summary>
        internal static string[] AttachedPortNames()
        {
            return Unplugged ? new string[0] : (string[])Ports.Clone();
        }

        /// <summary>
        /// The device on a port, or null when the port has none.
        /// </summary>
        internal static EpdDevice Find(string portName)
        {
            return portName != null && Devices.TryGetValue(portName, out EpdDevice device) ? device : null;
        }

        /// <summary>
        /// Takes one message from the port and sends the reply back to it a little later, on a
        /// thread-pool thread, once the sender waits for it.
        /// </summary>
        internal void Receive(byte[] message, SerialPort port)
        {
            JObject answer;
            lock (_lock)
            {
                answer = Answer(message);
            }

            byte[] json = Encoding.ASCII.GetBytes(answer.ToString(Formatting.None));
            byte[] reply = json.Concat(Crc32(json, json.Length)).ToArray();
            Task.Delay(25).ContinueWith(_ => port.Deliver(reply));
        }

        private JObject Answer(byte[] message)
        {
            int length = message.Length - 4;
            if (length < 0 || !Crc32(message, length).SequenceEqual(message.Skip(length)))
            {
                return Fail("crc error");
            }

            byte[] payload = message.Take(length).ToArray();
            if (length > 0 && payload[0] == '{')
            {
                return Command(JObject.Parse(Encoding.ASCII.GetString(payload)));
            }
            return Packet(payload);
        }

        private JObject Command(JObject command)
        {
            switch ((string)command["command"])
            {
                case "connection":
                    return (string)command["password"] == _password ? Pass() : Fail("Password incorrect");
                case "poll":
                    return Pass();
                case "get_devinfo":
                    JObject info = Pass();
                    info["name"] = _name;
                    info["fw_ver"] = Firmware;
                    return info;
                case "config_picture":
                    long durations = (long)command["durations"];
                    if (durations < 1 || durations > 86400)
                    {
                        return Fail("show_interval error");
                    }
                    _pictureCount = command["power_device_flags"].Count(flag => (int)flag == 1);
                    Start("picture");
                    foreach (string file in Directory.GetFiles(_folder, "picture_*.bin"))
                    {
                        File.Delete(file);
                    }
                    return Pass();
                case "config_preview":
                    Start("preview");
                    File.WriteAllBytes(Path.Combine(_folder, "preview.bin"), new byte[0]);
                    return Pass();
                case "config_firmware":
                    _firmwareSize = (int)command["size"];
                    Start("firmware");
                    File.WriteAllBytes(Path.Combine(_folder, "firmware.bin"), new byte[0]);
                    return Pass();
                case "change_password":
                    if ((string)command["old_password"] != _password)
                    {
                        return Fail("Old password incorrect");
                    }
                    _password = (string)command["new_password"];
                    return Pass();
                default:
                    return Fail("unknown command");
            }
        }

        /// <summary>
        /// Starts an upload: packets are expected from number 1 (pictures from index 1).
        /// </summary>
        private void Start(string upload)
        {
            _upload = upload;
            _pictureIndex = 0;
            _packetNo = 0;
            _received = 0;
            Directory.CreateDirectory(_folder);
        }

        /// <summary>
        /// A picture packet is [index][number high][low] + data, a preview or firmware packet
        /// [number high][low] + data. Only the next expected packet passes; its data is appended.
        /// </summary>
        private JObject Packet(byte[] packet)
        {
            if (_upload == null)
            {
                return Fail("no upload");
            }

            bool picture = _upload == "picture";
            int header = picture ? 3 : 2;
            if (packet.Length < header)
            {
                return Fail("packet error");
            }

            int index = picture ? packet[0] : 0;
            int number = (packet[header - 2] << 8) | packet[header - 1];
            int size = packet.Length - header;
            bool next = picture
                ? index >= 1 && index <= _pictureCount && (index == _pictureIndex ? number == _packetNo + 1 : index == _pictureIndex + 1 && number == 1)
                : number == _packetNo + 1 && (_upload != "firmware" || _received + size <= _firmwareSize);
            if (!next)
            {
                return Fail("packet error");
            }

            string file = picture ? $"picture_{index}.bin" : _upload + ".bin";
            using (FileStream stream = new FileStream(Path.Combine(_folder, file), FileMode.Append))
            {
                stream.Write(packet, header, size);
            }
            _pictureIndex = index;
            _packetNo = number;
            _received += size;
            return Pass();
        }

        private static JObject Pass()
        {
            return new JObject { ["status"] = "pass" };
        }

        private static JObject Fail(string reason)
        {
            return new JObject { ["status"] = "fail", ["reason"] = reason };
        }

        /// <summary>
        /// CRC-32 of the first length bytes (reflected polynomial 0xEDB88320, init and final xor
        /// 0xFFFFFFFF), most significant byte first.
        /// </summary>
        private static byte[] Crc32(byte[] data, int length)
        {
            uint crc = 0xFFFFFFFF;
            for (int i = 0; i < length; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            crc ^= 0xFFFFFFFF;
            return new[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc };
        }

        private static string Setting(string name, string fallback)
        {
            return Environment.GetEnvironmentVariable(name) ?? fallback;
        }

        private static Dictionary<string, EpdDevice> CreateDevices()
        {
            string[] names = Setting("EPD_STANDIN_NAMES", "Peach-E73").Split(',').Select(n => n.Trim()).ToArray();
            Dictionary<string, EpdDevice> devices = new Dictionary<string, EpdDevice>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < Ports.Length; i++)
            {
                string folder = Ports.Length > 1 ? Path.Combine(Folder, Ports[i]) : Folder;
                devices[Ports[i]] = new EpdDevice(names[Math.Min(i, names.Length - 1)], folder);
            }
            return devices;
        }
    }
}
