namespace GasDetectionTraining.Extensions
{
    public static class NumberExtensions
    {
        /// <summary>
        /// Composite format that shows a value with precision decimals, e.g. "{0:F1}".
        /// </summary>
        public static string PrecisionNumberFormat(this int precision)
        {
            return "{0:F" + precision + "}";
        }

        /// <summary>
        /// The value with precision decimals.
        /// </summary>
        public static string Format(this decimal value, int precision)
        {
            return string.Format(precision.PrecisionNumberFormat(), value);
        }
    }
}
