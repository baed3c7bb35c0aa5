namespace DORVANIA.Enum
{
    /// <summary>
    /// The dialogs that ChildFormHelper.Alert can show, one class of DORVANIA.Forms.Alert each.
    /// </summary>
    public enum AlertEnum
    {
        BmpCheckAlert,
        BWRYAlert,
        ImagesCountAlert,
        TransferAlert,
        TransferFailedAlert,
        UploadImagesAlert,
        DeleteImagesAlert,
        OrderImagesAlert,
        ChangePasswordAlert,
        UploadFirmwareAlert,
        FirmwareUpdateAlert,
        FirmwareFileIncorrectAlert,
        FirmwareTryAgainAlert,
        DeleteAllAlert,
        DeleteAlert,
        ScreenUpdatingAlert,
        SetIntervalTimeAlert,
        AddImagesCountAlert,
        RemoveUSBAlert
    }
}
