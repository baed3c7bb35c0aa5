namespace DORVANIA.EventHandlers
{
    internal class SizeChangedHandlers
    {
        private readonly briviLorForm _briviLorForm;

        public SizeChangedHandlers(briviLorForm briviLorForm)
        {
            _briviLorForm = briviLorForm;
        }

        /// <summary>
        /// A picture name that wraps to more lines pushes the original size and the right bottom
        /// panel down under it.
        /// </summary>
        internal void ImageNameLabel_SizeChanged(object? sender, EventArgs e)
        {
            _briviLorForm.OriginalSizeLabel.Location = new Point(_briviLorForm.ImageNameLabel.Left, _briviLorForm.ImageNameLabel.Bottom + 4);
            _briviLorForm.RightBottomPanel.Location = new Point(0, _briviLorForm.OriginalSizeLabel.Bottom + 16);
        }
    }
}
