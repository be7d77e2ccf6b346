/*
 * Describes the allowed values of one reading: a range stepped by Increment, a band
 * (UncertaintyMinimum, UncertaintyMaximum) whose values fold to Neutral, and two alarm thresholds.
 * Fit is the single rule mapping any number into the domain. The constructor uses Fit to reject a
 * neutral value or threshold that Fit would alter. Digits and Precision give the total digit count
 * and the count after the separator.
 */
using System;

namespace GasDetectionTraining.Business.Domain
{
    public class ValueDomain
    {
        public decimal Minimum { get; private set; }

        public decimal Maximum { get; private set; }

        public decimal Increment { get; private set; }

        public decimal UncertaintyMinimum { get; private set; }

        public decimal UncertaintyMaximum { get; private set; }

        public decimal Neutral { get; private set; }

        public decimal A1 { get; private set; }

        public decimal A2 { get; private set; }

        public int Digits { get; private set; }

        public int Precision { get; private set; }

        public ValueDomain(decimal maximum, decimal increment, decimal uncertaintyMaximum, decimal a1, decimal a2,
            decimal minimum = 0, decimal neutral = 0, decimal uncertaintyMinimum = 0)
        {
            // The properties are assigned before validation because Fit reads them.
            Minimum = minimum;
            Maximum = maximum;
            Increment = increment;
            UncertaintyMinimum = uncertaintyMinimum;
            UncertaintyMaximum = uncertaintyMaximum;
            Neutral = neutral;
            A1 = a1;
            A2 = a2;

            if (uncertaintyMinimum < Minimum)
                throw new ArgumentException("doesn't fit range properly", nameof(uncertaintyMinimum));

            if (uncertaintyMaximum > Maximum)
                throw new ArgumentException("doesn't fit range properly", nameof(uncertaintyMaximum));

            // The range must span a whole number of increments; a zero Increment makes this
            // division throw.
            if ((Maximum - Minimum) / Increment % 1 != 0)
                throw new ArgumentException("doesn't fit range properly", nameof(maximum));

            // Neutral, A1 and A2 must each lie in range, on an increment step, and outside the
            // uncertainty band unless equal to Neutral.
            if (Neutral != Fit(Neutral))
                throw new ArgumentException("doesn't fit range properly", nameof(neutral));

            if (A1 != Fit(A1))
                throw new ArgumentException("doesn't fit range properly", nameof(a1));

            if (A2 != Fit(A2))
                throw new ArgumentException("doesn't fit range properly", nameof(a2));

            // Counts characters after the separator in Increment's text, with comma cultures
            // normalized: 0.5 gives 1 and 1 gives 0; decimal keeps trailing zeros, so 0.10m gives
            // 2.
            var incrementStr = Increment.ToString().Replace(",", ".");
            var incrementIndex = incrementStr.IndexOf('.');
            Precision = incrementIndex == -1 ? 0 : incrementStr.Length - incrementIndex - 1;

            // Adds Maximum's integer-part length to Precision: a maximum of 100 with an increment
            // of 0.5 gives 3 + 1 = 4.
            var maximumStr = Maximum.ToString().Replace(",", ".");
            var integerIndex = maximumStr.IndexOf('.');
            Digits = (integerIndex == -1 ? maximumStr.Length : integerIndex) + Precision; ;
        }

        public decimal Fit(decimal value)
        {
            // With minimum 0, maximum 100, increment 0.5, band (0, 2) and neutral 0: 120 becomes
            // 100; 7.3 gives 14.6, rounded to 15, so 7.5; 1.3 becomes 1.5, inside the band, so 0.
            value = Math.Max(Math.Min(value, Maximum), Minimum);
            // Math.Round on decimal rounds midpoints to even, so 3.25 with an increment of 0.5
            // gives 6.5, then 6, then 3.0.
            value = Math.Round((value - Minimum) / Increment) * Increment + Minimum;
            // The bounds are exclusive, so with band (0, 2) a fitted value of 2 stays 2.
            return UncertaintyMinimum < value && value < UncertaintyMaximum ? Neutral : value;
        }
    }
}
