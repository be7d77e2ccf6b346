/*
 * Turns a Grid into a decimal picker with several wheels. It has one 0-9 NumberPicker for each
 * digit, and a separator label between the integer wheels and the fractional wheels. Changing
 * Digits or Precision rebuilds the wheels, and changing Value pushes its digits onto them. When a
 * wheel stops scrolling, the wheels are read back into a decimal. On the main thread that decimal
 * is clamped to Minimum and Maximum, snapped to the Increment grid and then stored as Value. These
 * paths share _updateEnabled, _state and _interactionStack, so that fills made from code are not
 * taken for user input.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Forms;
using GasDetectionTraining.Controls;
using System.Globalization;

namespace GasDetectionTraining.Xfvvm.Behaviors
{
    public class AndroidNumberPickerBehavior : BehaviorBase<Grid>
    {
		/// <summary>
		/// Two-way bound; a change that alters the decimal refills the wheels through
		/// OnValueChanged.
		/// </summary>
		public static readonly BindableProperty ValueProperty = BindableProperty.Create("Value", typeof(decimal), typeof(AndroidNumberPickerBehavior), 0.0m, propertyChanged: OnValueChanged, defaultBindingMode: BindingMode.TwoWay);

		/// <summary>
		/// Null means no lower bound; when set, it is also the origin of the grid that Increment
		/// snapping counts from.
		/// </summary>
		public static readonly BindableProperty MinimumProperty = BindableProperty.Create("Minimum", typeof(decimal?), typeof(AndroidNumberPickerBehavior), defaultValue: null, defaultBindingMode: BindingMode.TwoWay);
		public static readonly BindableProperty MaximumProperty = BindableProperty.Create("Maximum", typeof(decimal?), typeof(AndroidNumberPickerBehavior), defaultValue: null, defaultBindingMode: BindingMode.TwoWay);
		/// <summary>
		/// Step used to snap values read back from the wheels; see CoercionNeededDueToIncrement.
		/// </summary>
		public static readonly BindableProperty IncrementProperty = BindableProperty.Create("Increment", typeof(decimal), typeof(AndroidNumberPickerBehavior), defaultValue: 0.0m, defaultBindingMode: BindingMode.OneWay);

		/// <summary>
		/// Number of fractional wheels, counted inside Digits rather than added to it; changing it
		/// rebuilds every wheel.
		/// </summary>
		public static readonly BindableProperty PrecisionProperty = BindableProperty.Create("Precision", typeof(int), typeof(AndroidNumberPickerBehavior), defaultValue: 0, propertyChanged: OnWheelStructureChanged, defaultBindingMode: BindingMode.OneWay);
		/// <summary>
		/// Total number of digit wheels, integer and fractional together; changing it rebuilds
		/// every wheel.
		/// </summary>
		public static readonly BindableProperty DigitsProperty = BindableProperty.Create("Digits", typeof(int), typeof(AndroidNumberPickerBehavior), defaultValue: 0, propertyChanged: OnWheelStructureChanged, defaultBindingMode: BindingMode.OneWay);

		/// <summary>
		/// Ordered left to right, integer wheels first and then fractional ones, so index i matches
		/// the i-th digit from GetDigits.
		/// </summary>
		IEnumerable<Wheel> _wheels;
		/// <summary>
		/// False while wheels are rebuilt or filled from code, so that OnSingleDigitChanged ignores
		/// idle notifications raised meanwhile.
		/// </summary>
		bool _updateEnabled;
		PickerState _state;
		/// <summary>
		/// Scrolls started minus idle notifications; _state goes back to Idle only when this drops
		/// to zero.
		/// </summary>
		int _interactionStack;

		private static void OnValueChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var numberBehavior = bindable as AndroidNumberPickerBehavior;
			var newDecimal = Convert.ToDecimal(newValue);
			var oldDecimal = Convert.ToDecimal(oldValue);

			// Compared as decimals, so a change that leaves the number the same does not touch the
			// wheels.
			if (newDecimal != oldDecimal)
				numberBehavior.FillChildren(newDecimal, numberBehavior._wheels);
		}

		public decimal Value
		{
			get { return (decimal)GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}

		public decimal? Minimum
		{
			get { return (decimal?)GetValue(MinimumProperty); }
			set { SetValue(MinimumProperty, value); }
		}

		public decimal? Maximum
		{
			get { return (decimal?)GetValue(MaximumProperty); }
			set { SetValue(MaximumProperty, value); }
		}

		public decimal Increment
		{
			get { return (decimal)GetValue(IncrementProperty); }
			set { SetValue(IncrementProperty, value); }
		}

		public int Precision
		{
			get { return (int)GetValue(PrecisionProperty); }
			set { SetValue(PrecisionProperty, value); }
		}

		public int Digits
		{
			get { return (int)GetValue(DigitsProperty); }
			set { SetValue(DigitsProperty, value); }
		}

		private static void OnWheelStructureChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var numberbehavior = bindable as AndroidNumberPickerBehavior;
			numberbehavior.CreateChildren();
		}

		private void CreateChildren()
		{
			_updateEnabled = false;
			// Old wheels are unhooked before the grid is cleared, so discarded pickers stop
			// calling into this behavior.
			DisconnectChildren(_wheels);

			AssociatedObject.Children.Clear();
			AssociatedObject.ColumnDefinitions.Clear();

			CreatePackagesAndWheels(Digits, Precision, out IEnumerable<ElementPackage> packages, out _wheels);
			CreateColumns(AssociatedObject, packages);

			// The wheels are filled before the handlers are connected, so the initial digits do
			// not start an interaction.
			FillChildren(Value, _wheels);
			ConnectChildren(_wheels);

			_updateEnabled = true;
		}

		private static void CreateColumns(Grid grid, IEnumerable<ElementPackage> packages)
		{
			var index = 0;
			foreach (var package in packages)
			{
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = package.ColumnWidth });
				Grid.SetColumn(package.View, index);
				grid.Children.Add(package.View);
				index++;
			}
		}

		/// <summary>
		/// Example: Digits 4 and Precision 2 give the packages [picker, picker, separator, picker,
		/// picker] and four wheels, with integer positions 0-1 followed by fractional positions
		/// 0-1. With Precision 0 no separator is added.
		/// </summary>
		private void CreatePackagesAndWheels(int digits, int precision, out IEnumerable<ElementPackage> packages, out IEnumerable<Wheel> wheels)
		{
			List<ElementPackage> packagesList = new List<ElementPackage>();
			List<Wheel> wheelList = new List<Wheel>();

			var numbersBeforeComma = digits - precision;
			for (int i = 0; i < numbersBeforeComma; i++)
			{
				var package = new ElementPackage(0);
				packagesList.Add(package);
				var wheel = new WheelPosition { Position = i, Location = NumberPickerLocation.Number };
				wheelList.Add(new Wheel { View = package.View as NumberPicker, Position = wheel });

			}

			if (precision > 0)
			{
				packagesList.Add(new ElementPackage());
				for (int i = 0; i < precision; i++)
				{
					var package = new ElementPackage(0);
					packagesList.Add(package);
					var wheel = new WheelPosition { Position = i, Location = NumberPickerLocation.Decimal };
					wheelList.Add(new Wheel { View = package.View as NumberPicker, Position = wheel });

				}
			}
			wheelList.Last().IsLast = true;
			packages = packagesList;
			wheels = wheelList;
		}

		private void FillChildren(decimal value, IEnumerable<Wheel> wheels)
		{
			if (wheels == null)
				return;

			// The digits come back in the same left-to-right order as the wheels, with the
			// separator already removed.
			var elements = GetDigits(value, Digits, Precision);

			// Keeps OnSingleDigitChanged quiet while each wheel is set from code.
			_updateEnabled = false;
			for (int i = 0; i < wheels.Count(); i++)
			{
				var wheel = wheels.ElementAt(i);
				var number = elements.ElementAt(i);
				wheel.View.Value = number;
			}
			_updateEnabled = true;
		}

		/// <summary>
		/// Builds a zero-padded format from the wheel layout and splits the result into single
		/// digits. Example: Digits 4, Precision 2 and value 3.5 give the format {0:00.00} and the
		/// text 03.50, then 0350, then [0, 3, 5, 0]. The formatting and the separator removal both
		/// use the current culture.
		/// </summary>
		internal static IEnumerable<int> GetDigits(decimal value, int digits, int precision)
		{
			var beforeComma = new string('0', digits - precision);
			string toString = string.Empty;
			if (precision == 0)
			{
				toString = "{0:" + beforeComma + "}";
			}
			else
			{
				string afterComma = new string('0', precision);
				toString = "{0:" + beforeComma + "." + afterComma + "}";
			}

			var s = string.Format(toString, value)
								.Replace(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, "")
								.ToCharArray()
								.Select(c => Convert.ToInt32(c.ToString()));
			
			// The sequence is lazy, so the string is formatted again each time it is enumerated,
			// for example by each ElementAt in FillChildren.
			return s;
		}

		private void DisconnectChildren(IEnumerable<Wheel> children)
		{
			if (children == null)
				return;

			foreach (var child in children)
			{
				var numberPicker = child.View;
				if (numberPicker != null)
				{
					numberPicker.OnNumberPickerIdle -= OnIdle;
					numberPicker.PropertyChanged -= OnWheelPropertyChanged;
					numberPicker.OnScrollStarted -= OnScrollStarted;
				}
			}
		}

		private void ConnectChildren(IEnumerable<Wheel> children)
		{
			foreach (var child in children)
			{
				var numberPicker = child.View;
				if (numberPicker != null)
				{
					numberPicker.OnNumberPickerIdle += OnIdle;
					numberPicker.OnScrollStarted += OnScrollStarted;
					numberPicker.PropertyChanged += OnWheelPropertyChanged;
				}
			}
		}

		/// <summary>
		/// Runs when a wheel stops. The value is read back on every idle, even while other wheels
		/// are still moving.
		/// </summary>
		void OnIdle(object obj)
		{
			_interactionStack--;
			if (_interactionStack == 0)
				_state = PickerState.Idle;
			OnSingleDigitChanged(obj);
		}

		void OnScrollStarted()
		{
			_interactionStack++;
			_state = PickerState.Interaction;
		}

		/// <summary>
		/// While no scroll is in progress, any wheel property change that leaves the wheels
		/// disagreeing with Value is undone by refilling them from Value. _state is set to
		/// Interaction around the refill so the changes it raises do not enter this branch again.
		/// </summary>
		void OnWheelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{

			var uiDecimal = CreateValueFromView(_wheels, Precision);
			if (_state == PickerState.Idle && uiDecimal != Value)
			{
				_state = PickerState.Interaction;
				FillChildren(Value, _wheels);
				_state = PickerState.Idle;
			}
		}

		/// <summary>
		/// Snaps value to the nearest multiple of increment, counted from minimum or from zero.
		/// Example: value 7.3, increment 0.5 and minimum 0.2 give (7.1 / 0.5) = 14.2, which rounds
		/// to 14 and yields 7.2, so newValue is 7.2 and true is returned. Math.Round on decimal
		/// rounds halves to even.
		/// </summary>
		internal static bool CoercionNeededDueToIncrement(decimal value, decimal increment, decimal? minimum, out decimal newValue)
		{
			newValue = value;
			var changed = false;
			decimal correctValue;
			if (minimum != null)
				correctValue = (Math.Round((value - (decimal)minimum) / increment) * increment) + (decimal)minimum;
			else
				correctValue = Math.Round(value / increment) * increment;

			if (correctValue != value)
			{
				newValue = correctValue;
				changed = true;
			}

			return changed;
		}

		void OnSingleDigitChanged(object sender)
		{
			if (!_updateEnabled)
				return;

			var valueFromUi = CreateValueFromView(_wheels, Precision);
			// Nothing to do when the wheels already show Value, for example after a scroll that
			// ends on the digit it started from.
			if (valueFromUi == Value)
				return;

			// Setting Value is queued on the main thread instead of running inside the picker's
			// idle callback.
			Device.BeginInvokeOnMainThread(() =>
			{
				SetValueWhenThreadIsIdle(valueFromUi);
			});
		}

		void SetValueWhenThreadIsIdle(decimal valueFromUi)
		{
			// The wheels are first reset to the old Value. If the coerced value equals it,
			// OnValueChanged does not fire and this is the only refill; otherwise setting Value
			// refills the wheels again with the coerced digits.
			if (CoercionNeeded(valueFromUi, Minimum, Maximum, Increment, out decimal correctValue))
			{
				FillChildren(Value, _wheels);
				Value = correctValue;
			}
			else
			{
				Value = valueFromUi;
			}
			// Any applied change ends the interaction bookkeeping, whether or not every wheel has
			// reported idle.
			_interactionStack = 0;
			_state = PickerState.Idle;

		}


		/// <summary>
		/// Joins the wheel digits into text and parses it with the current culture. Example:
		/// integer wheels 0,3 and fractional wheels 5,0 give "03" + separator + "50", which parses
		/// as 3.50; with precision 0, wheels 0,4,2 give 42.
		/// </summary>
		internal static decimal CreateValueFromView(IEnumerable<Wheel> wheels, int precision)
		{
			if (precision == 0)
				return decimal.Parse(string.Join("", wheels.Select(w => decimal.ToInt32(w.View.Value).ToString())));

			var beforeComma = wheels.Where(w => w.Position.Location == NumberPickerLocation.Number);
			var numberBeforeComma = string.Join("", beforeComma.Select(w => decimal.ToInt32(w.View.Value).ToString()));

			var afterComma = wheels.Where(w => w.Position.Location == NumberPickerLocation.Decimal);
			var numberAfterComma = string.Join("", afterComma.Select(w => decimal.ToInt32(w.View.Value).ToString()));


			return decimal.Parse(numberBeforeComma + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + numberAfterComma);
		}


		/// <summary>
		/// Checks Maximum first, then Minimum, and clamps to whichever bound is violated; only an
		/// in-range value goes on to Increment snapping, which reads the Increment and Minimum
		/// properties.
		/// </summary>
		bool CoercionNeeded(decimal value, decimal? minimum, decimal? maximum, decimal increment, out decimal coercedValue)
		{
			if (maximum.HasValue)
				if (value > maximum)
				{
					coercedValue = (decimal)maximum;
					return true;
				}

			if (minimum.HasValue)
				if (value < minimum)
				{
					coercedValue = (decimal)minimum;
					return true;
				}

			if (CoercionNeededDueToIncrement(value, Increment, Minimum, out coercedValue))
				return true;

			coercedValue = value;
			return false;
		}
	}

	/// <summary>
	/// One grid column. The parameterless constructor makes the 10 px decimal-separator label; the
	/// int constructor makes a 40 px single-digit NumberPicker (0-9) that starts at that number.
	/// </summary>
	class ElementPackage
	{
		static int WIDTH_IN_PX = 40;
		static int COMMA_WIDTH_IN_PX = 10;
		public ElementPackage()
		{
			View = new Label { Text = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
			ColumnWidth = COMMA_WIDTH_IN_PX;
		}

		public ElementPackage(int number)
		{
			View = new NumberPicker { Minimum = decimal.Zero, Maximum = 9, Value = number, Digits = 1, Precision = 0 };
			ColumnWidth = WIDTH_IN_PX;
		}
		public View View { get; set; }
		public double ColumnWidth { get; set; }
	}

	/// <summary>
	/// Interaction while a wheel scroll or a refill from code is under way; Idle otherwise.
	/// </summary>
	enum PickerState
	{
		Idle,
		Interaction
	}

	/// <summary>
	/// Pairs a digit picker with its place; Position counts from zero separately for the integer
	/// wheels and the fractional wheels.
	/// </summary>
	class Wheel
	{
		public NumberPicker View { get; set; }
		public WheelPosition Position { get; set; }
		public bool IsLast { get; set; }
	}

	class WheelPosition
	{
		public int Position { get; set; }
		public NumberPickerLocation Location { get; set; }
	}
}
