namespace DORVANIA.EventHandlers
{
    internal class DragEnterHandlers
    {
        /// <summary>
        /// Files dragged over the drop panel are accepted as a copy; anything else is refused.
        /// </summary>
        internal void DragPicturePanel_DragEnter(object? sender, DragEventArgs e)
        {
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }
    }
}
