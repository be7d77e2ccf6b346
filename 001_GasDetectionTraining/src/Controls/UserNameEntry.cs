/*
 * An Entry whose TextChanged handler removes the last character while Text is longer than
 * MaxLength. Writing Text back raises TextChanged again, so text pasted 3 characters over the
 * limit is cut down one character per event. MaxLength 0, the default, means no limit.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace GasDetectionTraining.Controls
{
    public class UserNameEntry : Entry
    {
        public UserNameEntry()
        {
            TextChanged += EditText;
        }

        public void EditText(object sender, TextChangedEventArgs args)
        {
            Entry entry = sender as Entry;
            string text = entry.Text;

            if (String.IsNullOrEmpty(text))
                return;
            else
            {
                if (MaxLength > 0 && text.Length > MaxLength)
                {
                    text = text.Remove(text.Length - 1); ;
                }
            }

            entry.Text = text;
        }

        public static readonly BindableProperty MaxLengthProperty = BindableProperty.Create(nameof(MaxLength), typeof(int), typeof(UserNameEntry), 0, BindingMode.TwoWay);
        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }

    }
}
