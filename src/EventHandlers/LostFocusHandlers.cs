using DORVANIA.Helpers;

namespace DORVANIA.EventHandlers
{
    internal class LostFocusHandlers
    {
        private readonly briviLorForm _briviLorForm;

        public LostFocusHandlers(briviLorForm briviLorForm)
        {
            _briviLorForm = briviLorForm;
        }

        /// <summary>
        /// Commits the interval box: missing digits become zeros, and the time (at most 24 hours)
        /// becomes the display interval in seconds.
        /// </summary>
        internal void MaskedTextBox_LostFocus(object? sender, EventArgs e)
        {
            FormHelper _formHelper = new FormHelper();
            _formHelper.FillMaskedTextBoxWithZerosIfIncomplete(_briviLorForm.maskedTextBox);
            _briviLorForm.intervals = _formHelper.FormattedTimeToSeconds(_briviLorForm.maskedTextBox.Text, _briviLorForm);
        }
    }
}
