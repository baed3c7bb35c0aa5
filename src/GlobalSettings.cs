using static DORVANIA.Helpers.EPDCommunicatorHelper;

namespace DORVANIA
{
    /// <summary>
    /// State shared by the forms, the protocol service and the polling loop.
    /// </summary>
    internal static class GlobalSettings
    {
        public static string appName;
        public static Icon formIcon = Properties.Resources.ditherprintapp_v3_128x_8;
        public static EPDCommunicator Connect;
        public static CancellationTokenSource cancellationTokenSource;
        public static Task workerTask;
        /// <summary>
        /// Every exchange on the port holds it, so a poll never reads another command's reply.
        /// </summary>
        public static SemaphoreSlim ConnectionSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// The reason of the last failed exchange, shown to the user.
        /// </summary>
        public static string originalErrorMessage = "";
    }
}
