using DORVANIA.Helpers;
using System;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace DORVANIA.Helpers
{
    internal class EPDCommunicatorHelper
    {
        public EPDCommunicatorHelper() { }

        /// <summary>
        /// Owns the serial link to the device. A command is sent with a CRC32 appended, and the
        /// caller then blocks until a reply containing '}' arrives or the timeout ends.
        /// </summary>
        public class EPDCommunicator
        {
            // SerialPort实例
            private SerialPort _serialPort;

            // 接收到的JSON数据
            public string ReceivedJson { get; private set; }

            // 连接状态
            public bool IsConnected => _serialPort != null && _serialPort.IsOpen;

            /// <summary>
            /// The DataReceived handler runs on a thread-pool thread and sets this event when a
            /// complete JSON reply has been stored in ReceivedJson.
            /// </summary>
            private ManualResetEvent _dataReceivedEvent = new ManualResetEvent(false);
            private StringBuilder _dataBuilder = new StringBuilder();


            /// <summary>
            /// 连接
            /// </summary>
            /// <param name="portName"></param>
            /// <returns></returns>
            public bool ConnectEPDCommunicator(string portName, int baudRate)
            {
                try
                {
                    // The port is 8 data bits, no parity and one stop bit, at the given baud rate.
                    _serialPort = new SerialPort(portName, baudRate, Parity.None, 8, StopBits.One);
                    _serialPort.DataReceived += SerialPort_DataReceived;
                    _serialPort.Open();
                    // This connection is registered globally before the open state is checked, so
                    // it is registered even when the result is false.
                    GlobalSettings.Connect = this;
                    return GlobalSettings.Connect.IsConnected;
                }
                catch (Exception)
                {
                }

                // Any failure to open, such as an unknown port name or a port already in use, is
                // reported as false rather than thrown.
                return false;
            }

            /// <summary>
            /// 发送Fw命令
            /// </summary>
            /// <param name="data"></param>
            /// <param name="waitTime"></param>
            /// <returns></returns>
            public async Task SendUartCommand(byte[] data, int waitTime)
            {
                //发送命令前，清空上一次结果
                ClearWaitForData();
                ReceivedJson = "";

                // 计算并添加CRC
                byte[] fullMessage = CalculateCRC(data);

                // 发送消息
                _serialPort.Write(fullMessage, 0, fullMessage.Length);

                // 等待接收
                WaitForData(TimeSpan.FromSeconds(waitTime));

            }
            /// <summary>
            /// Reads in chunks of 256 bytes and stops at the first chunk that contains '}'. Any
            /// bytes after that in the same read are dropped along with the cleared buffer.
            /// </summary>
            private void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
            {

                // The result is only replaced by a complete reply: bytes that come on their own,
                // such as the CRC after the closing brace, leave the stored reply as it is.
                byte[] buffer = new byte[256];

                try
                {
                    int bytesRead;

                    // 循环读取串口的缓冲区中的所有数据
                    while (_serialPort.IsOpen && (bytesRead = _serialPort.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        string data = Encoding.ASCII.GetString(buffer, 0, bytesRead);
                        _dataBuilder.Append(data);
                        //避免出现上次BMP文件数据造成影响
                        if (_dataBuilder.ToString().Contains("BffSize=30002"))
                        {
                            _dataBuilder.Clear();
                        }
                        if (data.Contains("}"))
                        {

                            ReceivedJson = _dataBuilder.ToString();
                            ReceivedJson = RemoveCRC(ReceivedJson);
                            ReceivedJson = FixIncompleteJson(ReceivedJson);

                            // This discards the port buffers and the builder after the reply.
                            // Clearing resets the event, so it runs before the signal: a Set
                            // followed at once by a Reset can miss the waiter in WaitOne.
                            ClearWaitForData();
                            _dataReceivedEvent.Set(); // 发出数据接收的信号
                            break;

                        }

                    }
                }
                catch { }

            }

            /// <summary>
            /// 添加crc
            /// </summary>
            /// <param name="data"></param>
            /// <returns></returns>
            public static byte[] CalculateCRC(byte[] data)
            {
                // This builds the reflected CRC-32 table for the polynomial 0xEDB88320, the same
                // one used by zip and Ethernet. The table is rebuilt on every call.
                uint[] table = new uint[256];
                for (uint i = 0; i < 256; i++)
                {
                    uint crc = i;
                    for (uint j = 0; j < 8; j++)
                    {
                        if ((crc & 1) == 1)
                            crc = (crc >> 1) ^ 0xEDB88320;
                        else
                            crc >>= 1;
                    }
                    table[i] = crc;
                }

                // Uses the standard initial value and final XOR of 0xFFFFFFFF. For the ASCII input
                // "123456789" the result is 0xCBF43926, which is sent as CB F4 39 26.
                uint result = 0xFFFFFFFF;
                foreach (byte b in data)
                {
                    result = (result >> 8) ^ table[(result ^ b) & 0xFF];
                }

                result ^= 0xFFFFFFFF;

                // Convert to big-endian byte array
                byte[] crcBytes = BitConverter.GetBytes(result);
                // BitConverter gives the bytes in host order, which is little-endian on Windows.
                // Reversing them puts the CRC on the wire most significant byte first.
                Array.Reverse(crcBytes);

                byte[] fullData = new byte[data.Length + crcBytes.Length];
                Array.Copy(data, fullData, data.Length);
                Array.Copy(crcBytes, 0, fullData, data.Length, crcBytes.Length);

                return fullData;
            }

            /// <summary>
            /// 字符串切割，去掉CRC
            /// </summary>
            internal string RemoveCRC(string rawData)
            {
                try
                {
                    // The CRC bytes follow the closing brace, so everything after the last '}' is
                    // cut off.
                    int lastIndex = rawData.LastIndexOf('}');
                    if (lastIndex != -1)
                    {
                        rawData = rawData.Substring(0, lastIndex + 1); // 保留"}"
                    }

                    return rawData;
                }
                catch (Exception ex)
                {
                    return rawData;
                }



            }


            /// <summary>
            /// Blocks the calling thread until a reply is stored or the timeout ends; a reply that
            /// came before the wait is kept. A timeout is not reported, so callers tell it apart by
            /// finding ReceivedJson empty, as SendUartCommand clears it before sending.
            /// </summary>
            public void WaitForData(TimeSpan timeout)
            {
                try
                {
                    _dataReceivedEvent.WaitOne(timeout);

                }
                catch (Exception ex) { }
                finally
                {
                    _dataReceivedEvent.Reset(); // 复位
                }
            }

            /// <summary>
            /// 等待数据最好在发送命令前调用，先清空，再接收
            /// </summary>
            public void ClearWaitForData()
            {
                if (_serialPort != null && _serialPort.IsOpen)
                {
                    // Stale bytes from an earlier exchange are discarded, so they cannot finish
                    // the next reply early.
                    _serialPort.DiscardInBuffer();
                    _serialPort.DiscardOutBuffer();
                }
                _dataBuilder.Clear();
                _dataReceivedEvent.Reset();
            }


            /// <summary>
            /// 关闭
            /// </summary>
            public void Close()
            {
                _serialPort.Close();
            }

            /// <summary>
            /// 检查字符串是否为JSON对象，且该对象是否为空
            /// </summary>
            /// <param name="jsonString"></param>
            /// <returns></returns>
            public bool IsEmptyJsonObject(string jsonString)
            {
                // Only whitespace at the ends and line breaks are removed, so "{ }" with an inner
                // space does not count as empty.
                jsonString = jsonString.Trim().Replace("\n", "").Replace("\r", "");
                return jsonString == "{}";
            }

            /// <summary>
            /// 修复不完整的JSON字符串
            /// </summary>
            /// <param name="input"></param>
            /// <returns></returns>
            private string FixIncompleteJson(string input)
            {
                // 首先找到第一个"{"
                int startIndex = input.IndexOf('{');
                if (startIndex == -1)
                {
                    return ""; // 没有开始的 "{"，不是JSON格式
                }

                // 找到最后一个"{"和第一个"}"
                int closingStartIndex = input.LastIndexOf('{');
                int closingEndIndex = input.IndexOf('}');

                if (closingEndIndex == -1)
                {
                    return ""; // 没有结束的 "}"
                }

                // The slice below is only valid when the last '{' comes before the first '}'.
                // Otherwise the result is empty.
                if (closingStartIndex > closingEndIndex)
                {
                    return ""; // 最后一个 "{" 在第一个 "}" 之后
                }

                // Keeps the text from the last '{' to the first '}'. For example, "xx{a{b}c}"
                // gives "{b}", so nested objects are reduced to their innermost one.
                input = input.Substring(closingStartIndex); // 从最后一个 "{" 开始截取
                input = input.Substring(0, closingEndIndex - closingStartIndex + 1); // 直到第一个 "}" 结束

                return input;
            }
        }
    }
}
