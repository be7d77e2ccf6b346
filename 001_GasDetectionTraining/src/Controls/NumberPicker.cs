/*
 * Holds the range, step, number layout and the text around the number as bindable properties that
 * the platform renderer reads. The control also passes two renderer signals on as events. Value
 * binds two-way by default, so the number the renderer writes back reaches the bound source
 * without a Mode being set. The renderer calls SendScrollStarted when turning begins and
 * SendNumberPickerIdle when the wheel stops. Idle listeners receive the picker itself and can read
 * Value from it.
 */
using System;
using Xamarin.Forms;

namespace GasDetectionTraining.Controls
{
    /// <summary>
    /// Picks a number between Minimum and Maximum in steps of Increment, shown with Digits digits
    /// before and Precision after the separator; the platform renderer draws the wheel and
    /// raises OnScrollStarted and OnNumberPickerIdle.
    /// </summary>
    public class NumberPicker : View
    {
        /// <summary>
        /// BindingMode.TwoWay is this property's default mode, so a plain binding also writes the
        /// picked number back to its source.
        /// </summary>
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(decimal), typeof(NumberPicker), 0m, BindingMode.TwoWay);
        public decimal Value
        {
            get { return (decimal)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Minimum and Maximum both default to 0, so until they are set the range runs from 0 to 0.
        /// </summary>
        public static readonly BindableProperty MinimumProperty = BindableProperty.Create(nameof(Minimum), typeof(decimal), typeof(NumberPicker), 0m);
        public decimal Minimum
        {
            get { return (decimal)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public static readonly BindableProperty MaximumProperty = BindableProperty.Create(nameof(Maximum), typeof(decimal), typeof(NumberPicker), 0m);
        public decimal Maximum
        {
            get { return (decimal)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        /// <summary>
        /// The default step is 1, which gives whole-number steps unless Increment is changed.
        /// </summary>
        public static readonly BindableProperty IncrementProperty = BindableProperty.Create(nameof(Increment), typeof(decimal), typeof(NumberPicker), 1m);
        public decimal Increment
        {
            get { return (decimal)GetValue(IncrementProperty); }
            set { SetValue(IncrementProperty, value); }
        }

        /// <summary>
        /// Prefix and Suffix default to null, so no text is placed around the number until they are
        /// set.
        /// </summary>
        public static readonly BindableProperty PrefixProperty = BindableProperty.Create(nameof(Prefix), typeof(string), typeof(NumberPicker));
        public string Prefix
        {
            get { return (string)GetValue(PrefixProperty); }
            set { SetValue(PrefixProperty, value); }
        }

        public static readonly BindableProperty SuffixProperty = BindableProperty.Create(nameof(Suffix), typeof(string), typeof(NumberPicker));
        public string Suffix
        {
            get { return (string)GetValue(SuffixProperty); }
            set { SetValue(SuffixProperty, value); }
        }

        /// <summary>
        /// With the defaults, Digits 1 and Precision 0, a value such as 5 is shown as one digit
        /// with no decimals.
        /// </summary>
        public static readonly BindableProperty DigitsProperty = BindableProperty.Create(nameof(Digits), typeof(int), typeof(NumberPicker), 1);
        public int Digits
        {
            get { return (int)GetValue(DigitsProperty); }
            set { SetValue(DigitsProperty, value); }
        }

        public static readonly BindableProperty PrecisionProperty = BindableProperty.Create(nameof(Precision), typeof(int), typeof(NumberPicker), 0);
        public int Precision
        {
            get { return (int)GetValue(PrecisionProperty); }
            set { SetValue(PrecisionProperty, value); }
        }

        /// <summary>
        /// The object passed to listeners is the sender picker, so a single handler can serve
        /// several pickers.
        /// </summary>
        public event Action<object> OnNumberPickerIdle;

        public event Action OnScrollStarted;

        /// <summary>
        /// Called by the renderer when the user starts turning the wheel.
        /// </summary>
        public void SendScrollStarted()
        {
            // The null-conditional call means nothing happens when no one has subscribed.
            OnScrollStarted?.Invoke();
        }

        /// <summary>
        /// Called by the renderer when the wheel has come to rest at Value.
        /// </summary>
        public void SendNumberPickerIdle()
        {
            // The picker passes itself as the argument, and its Value already holds the number the
            // wheel stopped at.
            OnNumberPickerIdle?.Invoke(this);
        }
    }
}
