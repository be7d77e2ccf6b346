/*
 * Extension methods on the Gas enum that give each gas a display colour and a neutral reading, and
 * that sort gases into the methane, explosive and PID groups; each is a pure lookup with no shared
 * state.
 */
using Xamarin.Forms;

namespace GasDetectionTraining.Business.Domain
{
    public static class GasExtensions
    {
        public static Color GasColor(this Gas gas)
        {
            switch (gas)
            {
                case Gas.CO:
                    return Color.FromHex("#7e7e7e"); // grey
                case Gas.O2:
                    return Color.FromHex("#43a4db"); // blue
                case Gas.H2S:
                    return Color.FromHex("#ffd141"); // yellow
                case Gas.Cl2:
                    return Color.FromHex("#679937"); // chlorine green
                case Gas.NH3:
                    return Color.FromHex("#586f31"); // ammoniac green
                case Gas.HCN:
                    return Color.FromHex("#85bcb6"); // greenish sky
                case Gas.NO2:
                    return Color.FromHex("#00a668"); // nitrous green
                // Any gas without its own case gets white, for example CH4, Ex or PID.
                default:
                    return Color.White;
            }
        }

        public static decimal Neutral(this Gas gas)
        {
            // Oxygen's neutral reading is 20.9 and every other gas reads 0, so O2 alone starts
            // above zero.
            return gas == Gas.O2 ? 20.9m : 0;
        }

        public static bool IsCh4(this Gas gas)
        {
            return gas == Gas.LightCH4 || gas == Gas.CH4;
        }

        public static bool IsEx(this Gas gas)
        {
            // Both CH4 variants are listed here too, so every gas for which IsCh4 is true also
            // counts as explosive.
            return gas == Gas.LightCH4 || gas == Gas.CH4 || gas == Gas.Ex || gas == Gas.C3H8 || gas == Gas.Pent || gas == Gas.Nona;
        }

        public static bool IsPid(this Gas gas)
        {
            return gas == Gas.PID || gas == Gas.VOC || gas == Gas.iBut;
        }
    }
}
