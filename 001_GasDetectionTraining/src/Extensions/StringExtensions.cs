using System.Linq;

namespace GasDetectionTraining.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Writes digits as subscripts, as in chemical formulas: CH4 becomes CH₄.
        /// </summary>
        public static string ReplaceSmallNumbers(this string text)
        {
            return text == null
                ? null
                : new string(text.Select(c => c >= '0' && c <= '9' ? (char)('₀' + (c - '0')) : c).ToArray());
        }
    }
}
