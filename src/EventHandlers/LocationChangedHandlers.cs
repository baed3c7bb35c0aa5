using DORVANIA.Helpers;

namespace DORVANIA.EventHandlers
{
    internal class LocationChangedHandlers
    {
        private readonly briviLorForm _briviLorForm;

        public LocationChangedHandlers(briviLorForm briviLorForm)
        {
            _briviLorForm = briviLorForm;
        }

        /// <summary>
        /// Keeps the mask over the whole window and an open dialog centred when the window moves.
        /// </summary>
        internal void MainForm_LocationChanged(object? sender, EventArgs e)
        {
            new FormHelper().UpdatePanelAndiEiFormPosition(_briviLorForm);
        }
    }
}
