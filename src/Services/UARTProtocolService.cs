/*
 * Runs a request–reply protocol with a display device over a serial link. Each operation first
 * sends a JSON command through SendConfigAsync. If the reply is "pass", it may stream binary data
 * (pictures, a preview or firmware), which SendPacketsAsync cuts into numbered packets and
 * BinaryAsync sends one at a time. Every exchange holds GlobalSettings.ConnectionSemaphore from
 * sending through reading Connect.ReceivedJson, so the background poll loop started by
 * ConnectAsync never interleaves with user operations on the port. Results are returned as bools,
 * and failure text is left in GlobalSettings.originalErrorMessage.
 */
using System.Text;
using DORVANIA.Enum;
using DORVANIA.Helpers;
using Newtonsoft.Json;
using System.Text.Json;
using static DORVANIA.Helpers.EPDCommunicatorHelper;
using JsonSerializer = System.Text.Json.JsonSerializer;

namespace DORVANIA.Services
{
    /// <summary>
    /// Holds no state of its own; the connection, semaphore, device parameters and image list it
    /// uses all live in static globals.
    /// </summary>
    internal class UARTProtocolService
    {
        public UARTProtocolService() { }

        /// <summary>
        /// Sends "config_picture" for all uploaded images, then each image in list order, numbered
        /// from 1. The first failure stops the loop and is returned as false.
        /// </summary>
        internal async Task<bool> TransferAsync(int intervals)
        {
            ImageHelper imageHelper = new ImageHelper();
            bool submit = true;
            // This count sets how many of the 16 power flags in the config are switched on.
            int imageCount = UploadImages.imageDataList.Count();

            // Config
            (bool, object) configResponse = await Task.Run(() => SendConfigAsync(ConfigPictureJsonString(imageCount, intervals), 15));
            submit = configResponse.Item1;
            object jsonObject = configResponse.Item2;

            if (submit)
            {
                // Images go out strictly one after another, because each picture's packets must
                // all be acknowledged before the next picture starts.
                for (int imageIndex = 0; imageIndex < UploadImages.imageDataList.Count; imageIndex++)
                {
                    byte[]? binaryImage = null;

                    // The conversion depends on the panel's colour set. Only "BWRY" and "BWR" are
                    // handled; for another the transfer fails.
                    switch (DeviceInfo.ColorType)
                    {
                        case "BWRY":
                            binaryImage = imageHelper.ConvertBmpToBin(UploadImages.imageDataList[imageIndex].finalImage);
                            break;
                        case "BWR":
                            binaryImage = imageHelper.ProcessImage(UploadImages.imageDataList[imageIndex].finalImage);
                            break;
                    }

                    // Image
                    submit = binaryImage != null && await Task.Run(() => SendPacketsAsync(binaryImage, BinaryTypeEnum.Picture, DeviceInfo.ImagePacketSize, imageIndex + 1));

                    // Leaving here keeps a failed image from being followed by later ones, so the
                    // device never receives a gapped sequence.
                    if (!submit) break;
                }
            }

            return submit;
        }

        /// <summary>
        /// Sends "config_preview" and then the single image at pictureBoxIndex as Preview packets.
        /// These carry only the 2-byte packet number, with no picture index.
        /// </summary>
        internal async Task<bool> PrintAsync(int pictureBoxIndex)
        {
            bool submit = true;
            ImageHelper imageHelper = new ImageHelper();

            // Config
            string jsonString = JsonSerializer.Serialize(new { command = "config_preview" });
            (bool, object) configResponse = await Task.Run(() => SendConfigAsync(jsonString, 15));
            submit = configResponse.Item1;
            object jsonObject = configResponse.Item2;

            byte[]? binaryImage = null;

            // Image
            if (submit)
            {
                switch (DeviceInfo.ColorType)
                {
                    case "BWRY":
                        binaryImage = imageHelper.ConvertBmpToBin(UploadImages.imageDataList[pictureBoxIndex].finalImage);
                        break;
                    case "BWR":
                        binaryImage = imageHelper.ProcessImage(UploadImages.imageDataList[pictureBoxIndex].finalImage);
                        break;
                }

                // A panel colour set other than the two above fails the print.
                submit = binaryImage != null && await Task.Run(() => SendPacketsAsync(binaryImage, BinaryTypeEnum.Preview, DeviceInfo.ImagePacketSize));
            }

            return submit;
        }

        /// <summary>
        /// Announces the firmware size in bytes with "config_firmware", then streams the file using
        /// the firmware packet size instead of the image one.
        /// </summary>
        internal async Task<bool> UpdateFirmwareAsync(byte[] binaryFile)
        {
            bool submit = true;
            int firmwareSize = binaryFile.Length;

            // Config
            string jsonString = JsonSerializer.Serialize(new { command = "config_firmware", size = firmwareSize });
            (bool, object) configResponse = await Task.Run(() => SendConfigAsync(jsonString, 15));
            submit = configResponse.Item1;

            if (submit)
            {
                // Firmware
                submit = await Task.Run(() => SendPacketsAsync(binaryFile, BinaryTypeEnum.Firmware, DeviceInfo.FirmwarePacketSize));
            }

            return submit;
        }

        /// <summary>
        /// Sends the password in a "connection" command. On "pass" it replaces any running poll
        /// loop with a new one bound to a fresh cancellation token.
        /// </summary>
        internal async Task<bool> ConnectAsync(string password, briviLorForm briviLorForm)
        {
            bool submit = true;
            // Config
            string jsonString = JsonSerializer.Serialize(new { command = "connection", password = password });
            (bool, object) configResponse = await Task.Run(() => SendConfigAsync(jsonString, 15));

            submit = configResponse.Item1;
            object jsonObject = configResponse.Item2;

            if (submit)
            {
                // Cancelling the previous token makes the old loop leave at its next check of the
                // token, so only the new loop keeps polling.
                if (GlobalSettings.cancellationTokenSource != null)
                {
                    GlobalSettings.cancellationTokenSource.Cancel();
                }
                GlobalSettings.cancellationTokenSource = new CancellationTokenSource();

                // With an async lambda, the task StartNew returns finishes at the lambda's first
                // await. The polling itself runs until its token is cancelled or an exception
                // breaks the loop.
                GlobalSettings.workerTask = Task.Factory.StartNew(
                    async () => await PollingAsync(GlobalSettings.cancellationTokenSource.Token, briviLorForm),
                    GlobalSettings.cancellationTokenSource.Token,
                    TaskCreationOptions.LongRunning,
                    TaskScheduler.Default
                );
            }

            return submit;
        }

        /// <summary>
        /// Repeats "get_devinfo" once a second until any non-empty JSON reply is parsed, whether or
        /// not its status is "pass". With no reply at all, it keeps asking.
        /// </summary>
        public async Task GetDeviceInfoAsync()
        {
            bool submit = true;

            // Config
            string jsonString = JsonSerializer.Serialize(new { command = "get_devinfo" });
            dynamic? jsonObject;
            do
            {
                (submit, jsonObject) = await SendConfigAsync(jsonString, 15);

                await Task.Delay(1000);
            } while (jsonObject == null);

            // A field missing from the reply leaves the previously stored DeviceInfo value in
            // place.
            DeviceInfo.FirmwareVer = (string)(jsonObject?.fw_ver ?? DeviceInfo.FirmwareVer);
            DeviceInfo.ProductId = (string)(jsonObject?.name ?? DeviceInfo.ProductId);
        }

        /// <summary>
        /// Sends "poll" in a loop and maps each reply to a connection state shown on the form. The
        /// delay between polls follows the last definite answer.
        /// </summary>
        private async Task PollingAsync(CancellationToken cancellationToken, briviLorForm briviLorForm)
        {
            FormHelper _formHelper = new FormHelper();
            ChildFormHelper _childFormHelper = new ChildFormHelper(briviLorForm);
            // Stays LostConnect until a reply says otherwise, so an early exception reports a lost
            // link.
            ConnectEnum connectEnum = ConnectEnum.LostConnect;
            string jsonString = JsonSerializer.Serialize(new { command = "poll" });
            // The starting interval is 4000 ms. A "pass" sets it to 2000 ms and a "fail" or an
            // exception to 1000 ms; an empty reply keeps whatever interval was last set.
            int waitTime = 4000;
            bool hasEnteredSemaphore = false; // 追踪是否进入了信号量区域

            while (!cancellationToken.IsCancellationRequested)
            {
                try
                {
                    await GlobalSettings.ConnectionSemaphore.WaitAsync();
                    hasEnteredSemaphore = true; // 记录信号量已被获取
                    await GlobalSettings.Connect.SendUartCommand(Encoding.ASCII.GetBytes(jsonString), 4);

                    string? strJson = GlobalSettings.Connect.ReceivedJson;
                    if (!string.IsNullOrEmpty(strJson) && !GlobalSettings.Connect.IsEmptyJsonObject(strJson))
                    {
                        // 尝试反序列化
                        dynamic jsonObject = JsonConvert.DeserializeObject(strJson);

                        // A "fail" closes the connection, and the next SendConfigAsync call
                        // reopens it because Connect is then no longer connected.
                        if (jsonObject.status == "fail")
                        {
                            connectEnum = ConnectEnum.LostConnect;
                            waitTime = 1000;
                            GlobalSettings.Connect.Close();
                        }
                        else
                        {
                            if (jsonObject.status == "pass")
                            {
                                connectEnum = ConnectEnum.Connect;
                                waitTime = 2000;
                            }
                        }
                    }
                    else
                    {
                        // A missing or empty reply is treated as the device still answering
                        // slowly, not as a loss.
                        connectEnum = ConnectEnum.Connecting;
                    }
                }
                catch (Exception)
                {
                    // Any exception ends polling. If the port itself has gone, the user is first
                    // sent back to the main form with an alert.
                    connectEnum = ConnectEnum.LostConnect;
                    waitTime = 1000;
                    if (!GlobalSettings.Connect.IsConnected)
                    {
                        await RemoveUSB(briviLorForm);
                    }

                    // 在调用 Release 前检查是否已成功获取信号量
                    if (!hasEnteredSemaphore)
                    {
                        break;
                    }

                    // Releasing here and clearing the flag keeps the finally block from releasing
                    // a second time.
                    GlobalSettings.ConnectionSemaphore.Release();
                    hasEnteredSemaphore = false;
                    break;
                }
                finally
                {
                    // 确保只在成功获取信号量的情况下调用一次 Release
                    if (hasEnteredSemaphore)
                    {
                        GlobalSettings.ConnectionSemaphore.Release();
                        hasEnteredSemaphore = false; // 重置信号量状态
                    }

                    // Runs on every pass, including the one that breaks out, so the form always
                    // shows the last state before the delay.
                    _formHelper.ConnectStatus(briviLorForm, connectEnum);
                    await Task.Delay(waitTime);
                }
            }
        }

        /// <summary>
        /// Uses the existing connection directly instead of SendConfigAsync, so it does not reopen
        /// a closed port. It reports "Connection Lost" when no reply arrives.
        /// </summary>
        internal async Task<bool> ChangePasswordAsync(string oldPassword, string newPassword)
        {
            bool submit = true;
            bool hasEnteredSemaphore = false;
            // Cleared first, so a stale message from an earlier call is never reported for this
            // one.
            GlobalSettings.originalErrorMessage = "";

            try
            {
                await GlobalSettings.ConnectionSemaphore.WaitAsync();
                hasEnteredSemaphore = true;
                string jsonString = JsonSerializer.Serialize(new { command = "change_password", old_password = oldPassword, new_password = newPassword });
                await GlobalSettings.Connect.SendUartCommand(Encoding.ASCII.GetBytes(jsonString), 4);

                string? strJson = GlobalSettings.Connect.ReceivedJson;
                if (!string.IsNullOrEmpty(strJson) && !GlobalSettings.Connect.IsEmptyJsonObject(strJson))
                {
                    dynamic jsonObject = JsonConvert.DeserializeObject(strJson);

                    if (jsonObject.status != "pass")
                    {
                        submit = false;

                        // The device's own explanation is passed on unchanged for display.
                        GlobalSettings.originalErrorMessage = jsonObject.reason;
                    }
                }
                else
                {
                    submit = false;
                    GlobalSettings.originalErrorMessage = "Connection Lost";
                }
            }
            catch (Exception)
            {
                submit = false;
                GlobalSettings.originalErrorMessage = "Incomplete Response";
            }
            finally
            {
                if (hasEnteredSemaphore)
                {
                    GlobalSettings.ConnectionSemaphore.Release();
                }
            }

            return submit;
        }

        /// <summary>
        /// Marshals onto the form's UI thread to close any child form, show the USB-removed alert
        /// and return to the main form.
        /// </summary>
        private async Task RemoveUSB(briviLorForm briviLorForm)
        {
            FormHelper _formHelper = new FormHelper();
            ChildFormHelper _childFormHelper = new ChildFormHelper(briviLorForm);

            if (briviLorForm.IsHandleCreated)
            {
                // Invoke runs an async Action as fire-and-forget, so it returns at the alert's
                // first await, before ReturnMainForm has run.
                briviLorForm.Invoke(new Action(async () =>
                {
                    _childFormHelper.CloseChildForm();
                    await _childFormHelper.Alert(AlertEnum.RemoveUSBAlert);
                    _formHelper.ReturnMainForm(briviLorForm);
                }));
            }
            else
            {
                // If the form has no window handle yet, Invoke cannot be used, so the same steps
                // wait for HandleCreated.
                briviLorForm.HandleCreated += (sender, e) =>
                {
                    briviLorForm.Invoke(new Action(async () =>
                    {
                        _childFormHelper.CloseChildForm();
                        await _childFormHelper.Alert(AlertEnum.RemoveUSBAlert);
                        _formHelper.ReturnMainForm(briviLorForm);
                    }));
                };
            }
        }

        /// <summary>
        /// Builds the 16-entry flag array with the first imageCount entries set to 1. For example,
        /// 3 images give 1,1,1 followed by thirteen 0s, and 20 images set all 16.
        /// </summary>
        private string ConfigPictureJsonString(int imageCount, int intervals)
        {
            int[] power_device_flags = new int[16];

            for (int i = 0; i < power_device_flags.Length; i++)
            {
                if (i < imageCount)
                {
                    power_device_flags[i] = 1;
                }
                else
                {
                    power_device_flags[i] = 0;
                }
            }

            string jsonString = JsonSerializer.Serialize(new
            {
                command = "config_picture",
                power_device_flags = power_device_flags,
                durations = intervals,
                expansion = "default"
            });

            return jsonString;
        }

        /// <summary>
        /// Opens the link if needed, then sends one JSON command and parses the reply. The returned
        /// object is non-null whenever a JSON reply was parsed, even when its status is not "pass".
        /// </summary>
        internal async Task<(bool, object)> SendConfigAsync(string jsonString, int waitTime)
        {
            EPDCommunicator ePDCommunicator = new EPDCommunicator();
            bool submit = true;
            dynamic? jsonObject = null;
            bool hasEnteredSemaphore = false; // Track if entered Semaphore area
            GlobalSettings.originalErrorMessage = "";

            // Connecting happens before the semaphore is taken, so a failed open returns without
            // touching the lock.
            if (GlobalSettings.Connect == null || !GlobalSettings.Connect.IsConnected)
                submit = ePDCommunicator.ConnectEPDCommunicator(DeviceInfo.ComPort, DeviceInfo.BaudRate);

            if (!submit)
            {
                GlobalSettings.originalErrorMessage = "Connection Lost";
                return (submit, jsonObject);
            }

            try
            {
                await GlobalSettings.ConnectionSemaphore.WaitAsync();
                hasEnteredSemaphore = true;
                await GlobalSettings.Connect.SendUartCommand(Encoding.ASCII.GetBytes(jsonString), waitTime);

                string? strJson = GlobalSettings.Connect.ReceivedJson;
                if (!string.IsNullOrEmpty(strJson) && !GlobalSettings.Connect.IsEmptyJsonObject(strJson))
                {
                    jsonObject = JsonConvert.DeserializeObject(strJson);

                    if (jsonObject.status != "pass")
                    {
                        submit = false;
                        // The device's "reason" field becomes the error text for any non-pass
                        // status.
                        GlobalSettings.originalErrorMessage = jsonObject.reason;
                    }
                }
                else
                {
                    submit = false;
                    GlobalSettings.originalErrorMessage = "Connection Lost";
                }
            }
            catch (Exception)
            {
                submit = false;
                // A reply that cannot be parsed, or that lacks the expected fields, ends up here.
                GlobalSettings.originalErrorMessage = "Incomplete Response";
            }
            finally
            {
                if (hasEnteredSemaphore)
                {
                    GlobalSettings.ConnectionSemaphore.Release();
                }
            }

            return (submit, jsonObject);
        }

        /// <summary>
        /// Splits the data into 1-based numbered packets and sends them in order, stopping at the
        /// first rejected one. An empty array yields zero packets and returns true without sending
        /// anything.
        /// </summary>
        public async Task<bool> SendPacketsAsync(byte[] binary, BinaryTypeEnum binaryType, int binarySize, int pictureIndex = 0)
        {
            bool submit = true;
            int binaryLength = binary.Length;
            // Rounds up, so a partial tail becomes its own packet. For example, 1000 bytes at size
            // 256 give 4 packets.
            int totalPackets = (int)Math.Ceiling((double)binaryLength / binarySize);
            List<byte[]> imagePackets = new List<byte[]>();

            for (int i = 1; i <= totalPackets; i++)
            {
                int currentPacketSize;

                // The last packet carries the remainder. With 1000 and 256, packet 4 holds 1000 %
                // 256 = 232 bytes; with 512 and 256 the remainder is 0, so it holds a full 256.
                if (i == totalPackets || totalPackets == 1)
                    currentPacketSize = binaryLength % binarySize == 0 ? binarySize : binaryLength % binarySize;
                else
                    currentPacketSize = binarySize;

                byte[] packet;

                if (binaryType == BinaryTypeEnum.Picture)
                {
                    // The picture header is 3 bytes: the picture number cut to one byte, then the
                    // packet number as a big-endian 16-bit value (packet 300 gives 0x01, 0x2C).
                    packet = new byte[currentPacketSize + 3];

                    packet[0] = (byte)pictureIndex;
                    packet[1] = (byte)(i >> 8);
                    packet[2] = (byte)(i & 0xFF);

                    // The offset uses the full packet size for all earlier packets, which matches
                    // where packet i starts in the data.
                    Array.Copy(binary, (i - 1) * binarySize, packet, 3, currentPacketSize);
                }
                else
                {
                    packet = new byte[currentPacketSize + 2];

                    packet[0] = (byte)(i >> 8);
                    packet[1] = (byte)(i & 0xFF);

                    Array.Copy(binary, (i - 1) * binarySize, packet, 2, currentPacketSize);
                }

                imagePackets.Add(packet);
            }

            // All packets are built before any is sent, so the whole data is held twice in memory
            // during the transfer.
            foreach (byte[] imagePacket in imagePackets)
            {
                submit = await BinaryAsync(imagePacket);

                if (!submit) return submit;
            }

            return submit;
        }

        /// <summary>
        /// Sends one raw packet and waits for a JSON acknowledgement with status "pass". A non-pass
        /// status or an exception returns false without setting an error message.
        /// </summary>
        internal async Task<bool> BinaryAsync(byte[] binary)
        {
            bool submit = true;
            bool hasEnteredSemaphore = false;

            try
            {
                await GlobalSettings.ConnectionSemaphore.WaitAsync();
                hasEnteredSemaphore = true;
                await GlobalSettings.Connect.SendUartCommand(binary, 10);

                string? strJson = GlobalSettings.Connect.ReceivedJson;
                if (!string.IsNullOrEmpty(strJson) && !GlobalSettings.Connect.IsEmptyJsonObject(strJson))
                {
                    dynamic jsonObject = JsonConvert.DeserializeObject(strJson);

                    if (jsonObject.status != "pass")
                    {
                        submit = false;
                    }
                }
                else
                {
                    submit = false;
                    GlobalSettings.originalErrorMessage = "Connection Lost";
                }

                // This short pause happens while the lock is still held, so the poll loop cannot
                // slip in between consecutive packets.
                await Task.Delay(5);
            }
            catch
            {
                submit = false;
            }
            finally
            {
                if (hasEnteredSemaphore)
                {
                    GlobalSettings.ConnectionSemaphore.Release();
                }
            }

            return submit;
        }
    }
}
