using System.Diagnostics;
using DORVANIA.Forms.Alert;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DORVANIA.Tests
{
    /// <summary>
    /// Runs the program's forms on the test thread against the device stand-in: two devices,
    /// Peach-E73 on COM3 and Pitaya-E42 on COM4, password 1234. Async handlers continue through a
    /// WindowsForms synchronization context, and Pump processes messages until a condition holds.
    /// </summary>
    internal static class Ui
    {
        internal static readonly string Dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "epd-standin-test");

        static Ui()
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            Environment.SetEnvironmentVariable("EPD_STANDIN_PORTS", "COM3,COM4");
            Environment.SetEnvironmentVariable("EPD_STANDIN_NAMES", "Peach-E73,Pitaya-E42");
            Environment.SetEnvironmentVariable("EPD_STANDIN_PASSWORD", "1234");
            Environment.SetEnvironmentVariable("EPD_STANDIN_DIR", Dir);
            Directory.CreateDirectory(Dir);
        }

        /// <summary>
        /// Called first by every test that uses forms or the device.
        /// </summary>
        internal static void Start()
        {
            if (!(SynchronizationContext.Current is WindowsFormsSynchronizationContext))
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            Unplug(false);
            UploadImages.imageDataList = new List<UploadImages.ImageData>();
        }

        internal static void Pump(Func<bool> until, int timeoutMs = 30000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!until())
            {
                if (watch.ElapsedMilliseconds > timeoutMs) throw new TimeoutException("condition not met");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        internal static void Unplug(bool unplugged)
        {
            string flag = Path.Combine(Dir, "unplugged");
            if (unplugged) File.WriteAllText(flag, "");
            else if (File.Exists(flag)) File.Delete(flag);
        }

        /// <summary>
        /// Waits until the picture form shows an alert of type T over its mask, and returns it.
        /// </summary>
        internal static T WaitAlert<T>(briviLorForm form) where T : AlertForm
        {
            T alert = null;
            Pump(() => (alert = form.maskPanel.Controls.OfType<T>().FirstOrDefault(a => a.Visible && !a.IsDisposed)) != null);
            return alert;
        }
    }
}
