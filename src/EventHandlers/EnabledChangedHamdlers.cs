namespace DORVANIA.EventHandlers
{
    internal class EnabledChangedHamdlers
    {
        private readonly briviLorForm _briviLorForm;

        public EnabledChangedHamdlers(briviLorForm briviLorForm)
        {
            _briviLorForm = briviLorForm;
        }

        /// <summary>
        /// A disabled device status panel shows its name greyed out.
        /// </summary>
        internal void Panel_EnabledChanged(object? sender, EventArgs e)
        {
            _briviLorForm.DeviceNameLabel.ForeColor = _briviLorForm.DeviceStatusPanel.Enabled ? _briviLorForm.DeviceStatusPanel.ForeColor : Color.FromArgb(214, 214, 214);
        }
    }
}
