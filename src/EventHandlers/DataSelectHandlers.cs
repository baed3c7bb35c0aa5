namespace DORVANIA.EventHandlers
{
    /// <summary>
    /// Looks up the ports that USBHubHelper.GetUSBComName found, kept in MainForm.ComboBoxList.
    /// </summary>
    internal class DataSelectHandlers
    {
        /// <summary>
        /// True when a known device answered on the port.
        /// </summary>
        internal bool ComboBoxDataList(string port)
        {
            return MainForm.ComboBoxList.Any(data => data.comPort == port);
        }

        /// <summary>
        /// The product id of the device on the port, or null for a port not in the list.
        /// </summary>
        internal string? ProductIdItem(string port)
        {
            return MainForm.ComboBoxList.FirstOrDefault(data => data.comPort == port)?.productId;
        }
    }
}
