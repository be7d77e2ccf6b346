namespace GasDetectionTraining
{
    public static class Constants
    {
        /// <summary>
        /// App secrets of the crash reporting service; none is known for this build.
        /// </summary>
        public static class MsAppCenter
        {
            public static readonly string iOSSecret = string.Empty;
            public static readonly string AndroidSecret = string.Empty;
        }
    }
}
