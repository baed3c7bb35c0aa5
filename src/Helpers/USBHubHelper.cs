using System.IO.Ports;
using System.Text;
using DORVANIA.EventHandlers;
using DORVANIA.Enum;
using Newtonsoft.Json.Linq;
using static DORVANIA.Helpers.EPDCommunicatorHelper;
using JsonSerializer = System.Text.Json.JsonSerializer;

namespace DORVANIA.Helpers
{
    /// <summary>
    /// Finds the serial ports where a known device answers, and shows the product of the chosen
    /// one. The products are the entries of EPDProductInfo.json.
    /// </summary>
    internal class USBHubHelper
    {
        public USBHubHelper() { }

        /// <summary>
        /// Asks every port for its device info. A port that does not answer within a second, or
        /// whose device name is not in the product table, is left out. With a device found the
        /// form moves to General and shows the product of the port at ComboBoxItem.
        /// </summary>
        internal void GetUSBComName(MainForm mainForm)
        {
            JToken products = JObject.Parse(mainForm.EPDProductInfo)["products"]!;
            byte[] command = Encoding.ASCII.GetBytes(JsonSerializer.Serialize(new { command = "get_devinfo" }));

            mainForm.deviceComboBox.Items.Clear();
            MainForm.ComboBoxList.Clear();
            foreach (string port in SerialPort.GetPortNames())
            {
                EPDCommunicator ePDCommunicator = new EPDCommunicator();
                if (!ePDCommunicator.ConnectEPDCommunicator(port, DeviceInfo.BaudRate)) continue;
                ePDCommunicator.SendUartCommand(command, 1).Wait();
                ePDCommunicator.Close();

                string? strJson = ePDCommunicator.ReceivedJson;
                if (string.IsNullOrEmpty(strJson)) continue;
                string? name = (string?)JObject.Parse(strJson)["name"];
                JToken? product = products.FirstOrDefault(p => (string?)p["name"] == name);
                if (product == null) continue;

                mainForm.deviceComboBox.Items.Add(port);
                MainForm.ComboBoxList.Add(new MainForm.ComboBoxData { comPort = port, productId = (string?)product["productId"] });
            }

            if (mainForm.deviceComboBox.Items.Count > 0)
            {
                mainForm.LoadCondition = FormLoadConditionEnum.General;
                mainForm.deviceComboBox.SelectedIndex = mainForm.ComboBoxItem;
                ShowProduct(mainForm);
            }
        }

        /// <summary>
        /// Puts the selected port's product on the labels and into DeviceInfo, so Connect logs in
        /// on that port and the pictures are converted for that panel.
        /// </summary>
        internal void ShowProduct(MainForm mainForm)
        {
            string port = (string)mainForm.deviceComboBox.SelectedItem!;
            string? productId = new DataSelectHandlers().ProductIdItem(port);
            JToken product = JObject.Parse(mainForm.EPDProductInfo)["products"]!.First(p => (string?)p["productId"] == productId);

            mainForm.productIdLabel.Text = (string?)product["productLabel"];
            mainForm.displayLabel.Text = (string?)product["displayLabel"];
            mainForm.colorLabel.Text = (string?)product["colorLabel"];
            DeviceInfo.ComPort = port;
            DeviceInfo.ProductId = (string?)product["name"];
            DeviceInfo.ColorType = (string?)product["colorType"];
            DeviceInfo.Width = (int)product["width"]!;
            DeviceInfo.Height = (int)product["height"]!;
        }
    }
}
