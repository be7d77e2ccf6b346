/*
 * Units a gas reading can be given in, sent by member name.
 */
namespace GasDetectionTraining.Business.Domain
{
    public enum Unit
    {
        PPM,
        Vol,
        LEL,
    }
}
