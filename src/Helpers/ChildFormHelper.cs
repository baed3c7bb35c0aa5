/*
 * Shows alerts, a timed "done" notice and a loading animation as child forms inside the maskPanel
 * overlay of a briviLorForm. Each child form is made non-top-level, added to maskPanel, centred by
 * halving the size differences, and shown. HideMask hides the overlay and closes the stored alert.
 * Alert waits for the alert's ButtonClicked event and returns the form's Result. It hides the
 * loading form while the alert is up and shows it again after a true result. All state lives in
 * the briviLorForm's AlertForm, customWaitForm, doneForm and maskPanel, so every helper built over
 * the same form acts on the same child forms.
 */
using DORVANIA.Forms;
using DORVANIA.Forms.Alert;

namespace DORVANIA.Helpers
{
    internal class ChildFormHelper
    {
        /// <summary>
        /// Every method reads and replaces the child forms and maskPanel held by this form.
        /// </summary>
        private briviLorForm _briviLorForm;
        private MainForm _mainform;

        /// <summary>
        /// Only a briviLorForm is used by the methods below. A MainForm or any other form leaves
        /// _briviLorForm null, so every later call would throw a NullReferenceException.
        /// </summary>
        public ChildFormHelper(Form form)
        {
            if (form is briviLorForm)
            {
                _briviLorForm = form as briviLorForm;
            }
            else if (form is MainForm)
            {
                _mainform = form as MainForm;
            }
        }

        /// <summary>
        /// Resolves only when the shown alert raises ButtonClicked, so callers awaiting it resume
        /// after the user answers; the returned value is the alert's Result at that moment.
        /// </summary>
        public async Task<bool> Alert(Enum.AlertEnum alertEnum)
        {
            bool hasLoading = false;
            // This AlertForm is the one used when alertEnum matches no case below; an existing,
            // undisposed alert is kept as it is instead.
            if (_briviLorForm.AlertForm == null || _briviLorForm.AlertForm.IsDisposed)
            {
                _briviLorForm.AlertForm = new AlertForm();
            }
            // 弹窗时中断加载动画
            if (_briviLorForm.customWaitForm != null)
            {
                _briviLorForm.customWaitForm.Hide();
            }

            _briviLorForm.Activate();
            // Each case replaces AlertForm with a new alert built over this form, so the handler
            // and placement below always apply to the alert chosen here.
            switch (alertEnum)
            {
                case Enum.AlertEnum.BmpCheckAlert:
                    _briviLorForm.AlertForm = new BmpCheckAlert(_briviLorForm);
                    break;
                case Enum.AlertEnum.BWRYAlert:
                    _briviLorForm.AlertForm = new BWRYAlert(_briviLorForm);
                    break;
                case Enum.AlertEnum.ImagesCountAlert:
                    _briviLorForm.AlertForm = new ImagesCountAlert(_briviLorForm);
                    break;
                case Enum.AlertEnum.TransferAlert:
                    _briviLorForm.AlertForm = new TransferAlert(_briviLorForm);
                    break;
                case Enum.AlertEnum.TransferFailedAlert:
                    _briviLorForm.AlertForm = new TransferFailedAlert(_briviLorForm);
                    break;
                case Enum.AlertEnum.UploadImagesAlert:
                    _briviLorForm.AlertForm = new UploadImagesAlert(_briviLorForm);
                    break;
                case Enum.AlertEnum.DeleteImagesAlert:
                    _briviLorForm.AlertForm = new DeleteImagesAlert(_briviLorForm);
                    break;
                case Enum.AlertEnum.OrderImagesAlert:
                    _briviLorForm.AlertForm = new OrderImagesAlert(_briviLorForm);
                    break;
                case Enum.AlertEnum.ChangePasswordAlert:
                    _briviLorForm.AlertForm = new ChangePasswordAlert(_briviLorForm);
                    break;
                case Enum.AlertEnum.UploadFirmwareAlert:
                    _briviLorForm.AlertForm = new UploadFirmwareAlert(_briviLorForm);
                    break;
                case Enum.AlertEnum.FirmwareUpdateAlert:
                    _briviLorForm.AlertForm = new FirmwareUpdateAlert(_briviLorForm);
                    break;
                case Enum.AlertEnum.FirmwareFileIncorrectAlert:
                    _briviLorForm.AlertForm = new FirmwareFileIncorrectAlert(_briviLorForm);
                    break;
                case Enum.AlertEnum.FirmwareTryAgainAlert:
                    _briviLorForm.AlertForm = new FirmwareTryAgainAlert(_briviLorForm);
                    break;
                case Enum.AlertEnum.DeleteAllAlert:
                    _briviLorForm.AlertForm = new DeleteAllAlert(_briviLorForm);
                    break;
                case Enum.AlertEnum.DeleteAlert:
                    _briviLorForm.AlertForm = new DeleteAlert(_briviLorForm);
                    break;
                case Enum.AlertEnum.ScreenUpdatingAlert:
                    _briviLorForm.AlertForm = new ScreenUpdatingAlert(_briviLorForm);
                    break;
                case Enum.AlertEnum.SetIntervalTimeAlert:
                    _briviLorForm.AlertForm = new SetIntervalTimeAlert(_briviLorForm);
                    break;
                case Enum.AlertEnum.AddImagesCountAlert:
                    _briviLorForm.AlertForm = new AddImagesCountAlert(_briviLorForm);
                    break;
                case Enum.AlertEnum.RemoveUSBAlert:
                    _briviLorForm.AlertForm = new RemoveUSBAlert(_briviLorForm);
                    break;
            }

             // The handler is attached to the alert just built, so each call waits only on its own
             // alert's first click.
             var tcs = new TaskCompletionSource<bool>();
            _briviLorForm.AlertForm.ButtonClicked += (s, args) => {
                tcs.SetResult(true);
            };

            _briviLorForm.maskPanel.Dock = DockStyle.Fill;
            // A Form must stop being top-level before WinForms lets it be added to a panel's
            // Controls; adding a top-level form throws.
            _briviLorForm.AlertForm.TopLevel = false;
            _briviLorForm.maskPanel.Controls.Add(_briviLorForm.AlertForm);
            _briviLorForm.maskPanel.Visible = true;

            // Centres the alert in the panel: an 800x600 panel and a 400x200 alert give (200,
            // 200); an alert larger than the panel gets negative offsets.
            int newX = (_briviLorForm.maskPanel.Width - _briviLorForm.AlertForm.Width) / 2;
            int newY = (_briviLorForm.maskPanel.Height - _briviLorForm.AlertForm.Height) / 2;
            _briviLorForm.AlertForm.Location = new Point(newX, newY);
            _briviLorForm.AlertForm.Show();
            // Keeps the overlay above the form's other controls so they cannot be clicked while
            // the alert is open.
            _briviLorForm.maskPanel.BringToFront();

          
            await tcs.Task;

            // Only the upload alert carries chosen files back; they are copied before the alert is
            // dismissed or replaced.
            if (alertEnum == Enum.AlertEnum.UploadImagesAlert)
            {
                _briviLorForm.ImagesFileName = _briviLorForm.AlertForm.files;
            }

            // Read after the click so it holds the answer the alert stored for that button.
            bool resultFromForm = _briviLorForm.AlertForm.Result;
            // Loading resumes only when the alert returned true. If it was cancelled, the loading
            // form stays hidden; one already closed is not shown again.
            if (_briviLorForm.customWaitForm != null && !_briviLorForm.customWaitForm.IsDisposed && _briviLorForm.AlertForm.Result)
            {
                _briviLorForm.customWaitForm.Show();
            }

            _briviLorForm.Refresh();
            return resultFromForm;
        }

        /// <summary>
        /// Shows the done form over the overlay for two seconds, then hides the overlay and closes
        /// both the stored alert and the done form.
        /// </summary>
        internal async Task AlertDone()
        {
            // A second helper over the same form; its HideMask works on the same AlertForm and
            // maskPanel as this one.
            ChildFormHelper _childFormHelper = new ChildFormHelper(_briviLorForm);
            // Makes sure some AlertForm is stored; HideMask at the end closes whichever alert is
            // stored, shown or not.
            if (_briviLorForm.AlertForm == null || _briviLorForm.AlertForm.IsDisposed)
            {
                _briviLorForm.AlertForm = new AlertForm();
            }

            if (!_briviLorForm.maskPanel.Visible)
            {
                _briviLorForm.maskPanel.Visible = true;
            }

            if (_briviLorForm.doneForm == null || _briviLorForm.doneForm.IsDisposed)
            {
                _briviLorForm.doneForm = new DoneForm();
            }

            _briviLorForm.maskPanel.Location = new Point(_briviLorForm.Location.X, _briviLorForm.Location.Y);
            _briviLorForm.maskPanel.Dock = DockStyle.Fill;
            _briviLorForm.doneForm.StartPosition = FormStartPosition.Manual;
            _briviLorForm.doneForm.TopLevel = false;
            Screen screen = Screen.FromControl(_briviLorForm);
            // Same centring as in Alert: the done form's offsets are half the size differences
            // from the docked panel.
            int newX = (_briviLorForm.maskPanel.Width - _briviLorForm.doneForm.Width) / 2;
            int newY = (_briviLorForm.maskPanel.Height - _briviLorForm.doneForm.Height) / 2;
            _briviLorForm.doneForm.Location = new Point(newX, newY);
            _briviLorForm.maskPanel.Controls.Add(_briviLorForm.doneForm);
            _briviLorForm.doneForm.Show();
            // Awaiting the delay keeps the UI thread free for two seconds; only then are the
            // overlay and done form removed, in that order.
            await Task.Delay(2000);
            _childFormHelper.HideMask();
            _briviLorForm.doneForm.Close();
        }

        /// <summary>
        /// 显示加载动画
        /// </summary>
        /// <returns></returns>
        internal async Task AlertLoading()
        {
            FormHelper _formHelper = new FormHelper();
            // A loading form closed by CloseLoading or CloseChildForm is disposed, so the next
            // call builds a fresh one here.
            if (_briviLorForm.customWaitForm == null || _briviLorForm.customWaitForm.IsDisposed)
            {
                _briviLorForm.customWaitForm = new CustomWaitForm();
            }

        
                // The method has no await, so all of this runs synchronously before the returned
                // Task completes.
                _briviLorForm.maskPanel.Visible = true;

                _briviLorForm.maskPanel.Dock = DockStyle.Fill;
                _briviLorForm.customWaitForm.TopLevel = false;
                _briviLorForm.maskPanel.Controls.Add(_briviLorForm.customWaitForm);
                int newX = (_briviLorForm.maskPanel.Width - _briviLorForm.customWaitForm.Width) / 2;
                int newY = (_briviLorForm.maskPanel.Height - _briviLorForm.customWaitForm.Height) / 2;
                _briviLorForm.customWaitForm.Location = new Point(newX, newY);

                _briviLorForm.customWaitForm.Show();
                // Puts the overlay, now holding the loading form, in front of the other controls.
                _briviLorForm.maskPanel.BringToFront();

        }

        /// <summary>
        /// 关闭加载动画
        /// </summary>
        internal void CloseLoading()
        {
            // Acts only on a visible loading form; one hidden by Alert after a cancelled alert is
            // left as it is here.
            if (_briviLorForm.customWaitForm != null && _briviLorForm.customWaitForm.Visible)
            {
                _briviLorForm.customWaitForm.Close();
                HideMask();
                _briviLorForm.Refresh();
            }
        }

        /// <summary>
        /// Closes the loading form and then the alert, each branch hiding the overlay; HideMask in
        /// the first branch already closes the alert, so the second branch then finds nothing
        /// visible.
        /// </summary>
        internal void CloseChildForm()
        {
            //加载窗口动画
            if (_briviLorForm.customWaitForm != null && _briviLorForm.customWaitForm.Visible)
            {
                _briviLorForm.customWaitForm.Close();
                HideMask();
                _briviLorForm.Refresh();
            }
            if (_briviLorForm.AlertForm != null && _briviLorForm.AlertForm.Visible)
            {
                _briviLorForm.AlertForm.Close();
                HideMask();
                _briviLorForm.Refresh();
            }
        }

        /// <summary>
        /// 关闭遮罩时，检查并关闭弹窗
        /// </summary>
        public void HideMask()
        {
            // The alert is closed whenever one is stored, visible or not, so hiding the overlay
            // never leaves an alert behind it.
            if (_briviLorForm.AlertForm != null)
            {
                _briviLorForm.AlertForm.Close();
            }
            // Hiding the panel also hides every child form still inside it, such as doneForm,
            // until they are closed.
            _briviLorForm.maskPanel.Visible = false;
            _briviLorForm.Refresh();
        }
    }
}
