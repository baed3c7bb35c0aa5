namespace DORVANIA
{
    /// <summary>
    /// The device chosen in the main form: its port, and its product as EPDProductInfo.json
    /// describes it.
    /// </summary>
    public static class DeviceInfo
    {
        public static string ComPort;
        public static int BaudRate = 115200;
        public static string ProductId;
        public static string FirmwareVer = "";
        /// <summary>
        /// "BWRY" or "BWR", the panel colours that the picture bytes are converted for.
        /// </summary>
        public static string ColorType;
        public static int Width = 800;
        public static int Height = 480;
        public static int ImagePacketSize = 4096;
        public static int FirmwarePacketSize = 4096;
    }
}
