using DORVANIA.Enum;
using DORVANIA.Helpers;
using DORVANIA.Properties;

namespace DORVANIA.EventHandlers
{
    /// <summary>
    /// Keeps the product picture and ProductId in step with the port selected in the combo box.
    /// </summary>
    internal class SelectedIndexChangedHandlers
    {
        private readonly MainForm _formInstance;
        public SelectedIndexChangedHandlers(MainForm formInstance)
        {
            _formInstance = formInstance;
        }

        internal void ComboBox_SelectedIndexChanged(object? sender, EventArgs e)
        {
            DataSelectHandlers dataSelectHandlers = new();
            var portListed = dataSelectHandlers.ComboBoxDataList((string)_formInstance.deviceComboBox.SelectedItem!);
            // When ComboBoxDataList returns false, the form shows the same fallback as an unknown
            // id: TELDATRA and "9".
            if (portListed)
            {
                // Uses the same id-to-picture table as ConnectButton_Click. Ids 1 and 3 share a
                // picture, as do 2 and 4, 5 and 6, and 7 and 8.
                switch (dataSelectHandlers.ProductIdItem((string)_formInstance.deviceComboBox.SelectedItem!))
                {
                    case "0":
                        _formInstance.iEipictureBox.Image = Resources.NavColor;
                        break;
                    case "1":
                        _formInstance.iEipictureBox.Image = Resources.ThreeColors200x200;
                        break;
                    case "2":
                        _formInstance.iEipictureBox.Image = Resources.ThreeColors122x250;
                        break;
                    case "3":
                        _formInstance.iEipictureBox.Image = Resources.ThreeColors200x200;
                        break;
                    case "4":
                        _formInstance.iEipictureBox.Image = Resources.ThreeColors122x250;
                        break;
                    case "5":
                        _formInstance.iEipictureBox.Image = Resources.ThreeColors416x240;
                        break;
                    case "6":
                        _formInstance.iEipictureBox.Image = Resources.ThreeColors416x240;
                        break;
                    case "7":
                        _formInstance.iEipictureBox.Image = Resources.ThreeColors152x296;
                        break;
                    case "8":
                        _formInstance.iEipictureBox.Image = Resources.ThreeColors152x296;
                        break;
                    default:
                        _formInstance.iEipictureBox.Image = Resources.TELDATRA;
                        break;
                }
                // ProductId stores the id exactly as returned. An unknown id keeps its own value
                // here, even though the picture falls back to TELDATRA.
                _formInstance.ProductId = dataSelectHandlers.ProductIdItem((string)_formInstance.deviceComboBox.SelectedItem!);
                new USBHubHelper().ShowProduct(_formInstance);
            }
            else
            {
                _formInstance.iEipictureBox.Image = Resources.TELDATRA;
                _formInstance.ProductId = "9";
            }
        }
    }
}
