using DORVANIA.Helpers;

namespace DORVANIA.EventHandlers
{
    internal class DragDropHandlers
    {
        private readonly briviLorForm _briviLorForm;

        public DragDropHandlers(briviLorForm briviLorForm)
        {
            _briviLorForm = briviLorForm;
        }

        /// <summary>
        /// Dropped files load the same way as the files picked with Browse.
        /// </summary>
        internal void DropPicturePanel_DragDrop(object? sender, DragEventArgs e)
        {
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
            new FormHelper().UploadImage(files, 0, _briviLorForm);
        }
    }
}
