/*
 * Turns a reading into an alarm level from a neutral value and two thresholds, choosing rising,
 * falling or two-sided rules by where the thresholds lie relative to neutral.
 */
namespace GasDetectionTraining.Business.Domain
{
    public static class SensorAlarmExtensions
    {
        public static SensorAlarm From(this decimal neutral, decimal a1, decimal a2, decimal value)
        {
            // Two-sided: with neutral 20, a1 18 and a2 23, a reading of 18 gives A1, 21 gives None
            // and 23 gives A2.
            if (a1 < neutral && neutral < a2)
            {
                if (value > a1 && value < a2)
                    return SensorAlarm.None;

                return value <= a1 ? SensorAlarm.A1 : SensorAlarm.A2;
            }

            // Rising: with neutral 0, a1 20 and a2 40, a reading of 19 gives None, 20 gives A1 and
            // 40 gives A2.
            if (neutral < a1)
            {
                if (value < a1)
                    return SensorAlarm.None;

                return value < a2 ? SensorAlarm.A1 : SensorAlarm.A2;
            }

            // Falling, reached only when a2 is at or below neutral: with neutral 100, a1 10 and a2
            // 50, a reading of 10 gives A1, 50 gives A2 and 60 gives None.
            if (a1 < neutral)
            {
                if (value <= a1)
                    return SensorAlarm.A1;

                return value <= a2 ? SensorAlarm.A2 : SensorAlarm.None;
            }

            // Reached only when a1 equals neutral.
            return SensorAlarm.None;
        }
    }
}
