// Stand-in for System.IO.Ports.SerialPort and its DataReceived event types, used only in builds
// not made on Windows (DORVANIA.csproj compiles stubs/ there): no EPD device is attached off
// Windows, and Mono's SerialPort never raises DataReceived. The other end of this port is the
// device stand-in DORVANIA.Stubs.EpdDevice. Parity and StopBits still come from System.dll.
using System.Collections.Generic;
using DORVANIA.Stubs;

namespace System.IO.Ports
{
    /// <summary>
    /// A serial port whose other end is the stand-in device of its port name. Only the members
    /// the program calls.
    /// </summary>
    public class SerialPort
    {
        private readonly string _portName;
        private readonly List<byte> _input = new List<byte>();
        private volatile bool _isOpen;

        /// <summary>
        /// Names the port; the line settings are taken and not used.
        /// </summary>
        public SerialPort(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            _portName = portName;
        }

        /// <summary>
        /// Raised on a thread-pool thread when the device's reply is waiting in the input buffer.
        /// </summary>
        public event SerialDataReceivedEventHandler DataReceived;

        /// <summary>
        /// The ports of the attached stand-in devices.
        /// </summary>
        public static string[] GetPortNames()
        {
            return EpdDevice.AttachedPortNames();
        }

        /// <summary>
        /// True from Open to Close; a port whose device was pulled out stays closed.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                if (_isOpen && EpdDevice.Unplugged)
                {
                    _isOpen = false;
                }
                return _isOpen;
            }
        }

        /// <summary>
        /// Opens the port; throws IOException, like a real port, when no device is on it.
        /// </summary>
        public void Open()
        {
            if (EpdDevice.Find(_portName) == null || EpdDevice.Unplugged)
            {
                throw new IOException($"The port '{_portName}' does not exist.");
            }
            _isOpen = true;
        }

        /// <summary>
        /// Sends one message to the device, which answers later through DataReceived.
        /// </summary>
        public void Write(byte[] buffer, int offset, int count)
        {
            if (EpdDevice.Unplugged)
            {
                _isOpen = false;
                throw new IOException("The device is not connected.");
            }
            if (!_isOpen)
            {
                throw new InvalidOperationException("The port is closed.");
            }

            byte[] message = new byte[count];
            Array.Copy(buffer, offset, message, 0, count);
            EpdDevice.Find(_portName).Receive(message, this);
        }

        /// <summary>
        /// Takes up to count waiting bytes; 0 when none wait (it does not block).
        /// </summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            if (!_isOpen)
            {
                throw new InvalidOperationException("The port is closed.");
            }
            lock (_input)
            {
                int length = Math.Min(count, _input.Count);
                _input.CopyTo(0, buffer, offset, length);
                _input.RemoveRange(0, length);
                return length;
            }
        }

        /// <summary>
        /// Drops the bytes waiting to be read.
        /// </summary>
        public void DiscardInBuffer()
        {
            lock (_input)
            {
                _input.Clear();
            }
        }

        /// <summary>
        /// Nothing waits to be sent: Write hands each message over at once.
        /// </summary>
        public void DiscardOutBuffer()
        {
        }

        /// <summary>
        /// Closes the port and drops what was waiting.
        /// </summary>
        public void Close()
        {
            _isOpen = false;
            DiscardInBuffer();
        }

        /// <summary>
        /// Called by the device: puts its reply in the input buffer and raises DataReceived.
        /// </summary>
        internal void Deliver(byte[] reply)
        {
            if (!IsOpen)
            {
                return;
            }
            lock (_input)
            {
                _input.AddRange(reply);
            }
            DataReceived?.Invoke(this, new SerialDataReceivedEventArgs());
        }
    }

    /// <summary>
    /// Arguments of DataReceived (System.dll's have no public constructor).
    /// </summary>
    public class SerialDataReceivedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Handler of SerialPort.DataReceived.
    /// </summary>
    public delegate void SerialDataReceivedEventHandler(object sender, SerialDataReceivedEventArgs e);
}
