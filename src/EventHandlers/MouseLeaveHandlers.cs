namespace DORVANIA.EventHandlers
{
    internal class MouseLeaveHandlers
    {
        private readonly briviLorForm _briviLorForm;

        public MouseLeaveHandlers(briviLorForm briviLorForm)
        {
            _briviLorForm = briviLorForm;
        }

        /// <summary>
        /// Puts the device status back to the colour of its panel.
        /// </summary>
        internal void Label_MouseLeave(object? sender, EventArgs e)
        {
            _briviLorForm.DeviceNameLabel.ForeColor = _briviLorForm.DeviceStatusPanel.ForeColor;
            ((Control)sender!).Cursor = Cursors.Default;
        }
    }
}
