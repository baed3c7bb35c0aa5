using DORVANIA.Controls;
using DORVANIA.Helpers;

namespace DORVANIA.Forms.Alert
{
    /// <summary>
    /// Asked by DeleteButton_Click: one check box per picture. Delete hands the check boxes to
    /// FormHelper.DeleteImage, Delete all calls FormHelper.DeleteImageAll; both ask their own
    /// confirmation after this dialog has ended.
    /// </summary>
    public class DeleteImagesAlert : AlertForm
    {
        private Panel deleteImagePanel;
        private List<CheckBox> checkBoxes = new List<CheckBox>();

        public DeleteImagesAlert(briviLorForm briviLorForm)
        {
            this.briviLorForm = briviLorForm;
            InitializeAlert("Delete Images", "", 600, 450);
            MessageLabel.Visible = false;
            deleteImagePanel = new Panel()
            {
                AutoScroll = true,
                BackColor = Color.FromArgb(245, 245, 245),
                Location = new Point(20, 64),
                Name = "deleteImagePanel",
                Size = new Size(560, 276)
            };
            Controls.Add(deleteImagePanel);
            for (int indexNo = 0; indexNo < UploadImages.imageDataList.Count; indexNo++)
            {
                UploadImages.ImageData imageData = UploadImages.imageDataList[indexNo];
                // Name holds orderNo, which FormHelper.DeleteImage reads back with Convert.ToInt32.
                CustomCheckBox checkBox = new CustomCheckBox()
                {
                    AutoEllipsis = true,
                    AutoSize = false,
                    BackColor = Color.Transparent,
                    Font = new Font("微软雅黑", 10F, FontStyle.Regular, GraphicsUnit.Point),
                    ForeColor = TextColor,
                    Location = new Point(10, indexNo * 32),
                    Name = imageData.orderNo.ToString(),
                    Size = new Size(520, 32),
                    Text = (imageData.orderNo + 1).ToString().PadLeft(2, '0') + "  " + (imageData.fileName ?? "")
                };
                checkBoxes.Add(checkBox);
                deleteImagePanel.Controls.Add(checkBox);
            }
            AddLineButton("Delete all", DeleteAllButton_Click);
            AddFillButton("Delete", DeleteButton_Click);
        }

        /// <summary>
        /// Ends this dialog first: ChildFormHelper.Alert must see its ButtonClicked before
        /// DeleteAlert replaces briviLorForm.AlertForm.
        /// </summary>
        private void DeleteButton_Click(object sender, EventArgs e)
        {
            EndAlert(true);
            new FormHelper().DeleteImage(checkBoxes, briviLorForm);
        }

        /// <summary>
        /// Ends this dialog, then lets DeleteImageAll ask DeleteAllAlert.
        /// </summary>
        private void DeleteAllButton_Click(object sender, EventArgs e)
        {
            EndAlert(true);
            new FormHelper().DeleteImageAll(briviLorForm);
        }
    }
}
