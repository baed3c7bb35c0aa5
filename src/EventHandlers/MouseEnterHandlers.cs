namespace DORVANIA.EventHandlers
{
    internal class MouseEnterHandlers
    {
        private readonly briviLorForm _briviLorForm;

        public MouseEnterHandlers(briviLorForm briviLorForm)
        {
            _briviLorForm = briviLorForm;
        }

        /// <summary>
        /// The device status is a link back to the main form: green text and a hand cursor.
        /// </summary>
        internal void Label_MouseEnter(object? sender, EventArgs e)
        {
            _briviLorForm.DeviceNameLabel.ForeColor = Color.FromArgb(59, 128, 28);
            ((Control)sender!).Cursor = Cursors.Hand;
        }
    }
}
