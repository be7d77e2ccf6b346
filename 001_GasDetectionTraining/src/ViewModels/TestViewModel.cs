/*
 * Holds a sample value domain for a number input: minimum, maximum, increment, precision, digits
 * and a current value, each a bindable property stored through SetValue.
 */
using System.Net.Http;
using System.Runtime.CompilerServices;
using GasDetectionTraining.Extensions;
using GasDetectionTraining.Xfvvm;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GasDetectionTraining.ViewModels
{
    public class TestViewModel : ViewModelBase
    {
        #region Binding
        
        private decimal _valueMinimum;

        private decimal _valueMaximum;

        private decimal _valueIncrement;

        private decimal _actualValue;

        private float _digits;

        private int _precision;

        


        /// <summary>
        /// Sample numbers: 33.35 lies between 0.4 and 50 and is a whole multiple of the 0.01
        /// increment (3335 steps). Precision 2 matches the two decimal places of the increment.
        /// </summary>
        public TestViewModel() : base(null)
        {
            ValueMinimum = 0.4m;
            ValueMaximum = 50m;
            ActualValue = 33.35m;
            Precision = 2;
            Digits = 5;
            ValueIncrement = 0.01m;
        }

        public decimal ValueMinimum
        {
            get => _valueMinimum;
            set => SetValue(ref _valueMinimum, value);
        }
        public decimal ValueMaximum
        {
            get => _valueMaximum;
            set => SetValue(ref _valueMaximum, value);
        }

        public decimal ValueIncrement
        {
            get => _valueIncrement;
            set => SetValue(ref _valueIncrement, value);
        }

        public decimal ActualValue
        {
            get => _actualValue;
            set
            {
                // Unlike the other setters, this one checks SetValue's result, so the hook runs
                // only on a true return.
                if (SetValue(ref _actualValue, value))
                {
                    OnValueChanged();
                }
                
            }
        }

        private void OnValueChanged()
        {

        }

        public float Digits
        {
            get => _digits;
            set => SetValue(ref _digits, value);
        }

        public int Precision
        {
            get => _precision;
            set => SetValue(ref _precision, value);
        }

        #endregion
    }
}
