/*
 * Turns the disclaimer's accept and decline commands into the Accepted and Declined events, which
 * start with empty handlers so they can be called directly.
 */
using Xamarin.Forms;
using GasDetectionTraining.Xfvvm;
using System;
using System.Windows.Input;

namespace GasDetectionTraining.ViewModels
{
    public class DisclaimerViewModel: ViewModelBase
    {
        public event Action Accepted = () => { };
        public event Action Declined = () => { };

        public DisclaimerViewModel() : base() { }

        /// <summary>
        /// Each read returns a new Command instance.
        /// </summary>
        public ICommand Accept
        {
            get
            {
                return new Command(() =>
                {
                    Accepted();
                });
            }
        }
        public ICommand Decline
        {
            get
            {
                return new Command(() =>
                {
                    Declined();
                });
            }
        }
    }
}
