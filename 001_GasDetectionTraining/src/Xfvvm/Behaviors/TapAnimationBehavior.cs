/*
 * Adds tap handling to a view: taps run a bound command through one owned TapGestureRecognizer and
 * play a brief fade. The behavior subscribes to the command's CanExecuteChanged, so the view's
 * IsEnabled and Opacity track whether the command can run. Command and parameter changes are
 * pushed straight into the recognizer. Attaching adds the recognizer and syncs state, and
 * detaching removes it.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace GasDetectionTraining.Xfvvm.Behaviors
{
    public class TapAnimationBehavior : BehaviorBase<View>
    {
        public static BindableProperty CommandProperty = BindableProperty.Create (propertyName: "Command", returnType: typeof(ICommand), declaringType: typeof(TapAnimationBehavior), 
            defaultBindingMode: BindingMode.OneWay, propertyChanged: OnCommandChanged);

        /// <summary>
        /// Moves the CanExecuteChanged subscription from the replaced command to the new one, so a
        /// stale command no longer toggles the view.
        /// </summary>
        private static void OnCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as TapAnimationBehavior;

            if (oldValue != null)
            {
                var command = (ICommand)oldValue;

                command.CanExecuteChanged -= control.CanExecuteChanged;
            }

            if (newValue != null)
            {
                var command = (ICommand)newValue;

                command.CanExecuteChanged += control.CanExecuteChanged;
            }

            control._tapGestureRecognizer.Command = (ICommand)newValue;

            // Re-syncs at once. This does nothing until a view is attached.
            control.CanExecuteChanged (null, null);
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue (CommandProperty); }
            set { SetValue (CommandProperty, value); }
        }

        public static BindableProperty CommandParameterProperty = BindableProperty.Create (propertyName: "CommandParameter", returnType: typeof(object), declaringType: typeof(TapAnimationBehavior),
            defaultBindingMode: BindingMode.OneWay, propertyChanged: OnCommandParameterChanged);

        /// <summary>
        /// The recognizer passes this value to Command when tapped.
        /// </summary>
        private static void OnCommandParameterChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (TapAnimationBehavior) bindable;
            control._tapGestureRecognizer.CommandParameter = newValue;
        }

        public object CommandParameter
        {
            get { return (object)GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }
        
        /// <summary>
        /// Created with the behavior, so a command or parameter set before attaching is already
        /// stored here.
        /// </summary>
        private readonly TapGestureRecognizer _tapGestureRecognizer = new TapGestureRecognizer();

        protected override void OnAttachedTo (View bindable)
        {
            base.OnAttachedTo (bindable);

            _tapGestureRecognizer.Tapped += AnimateTap;
            AssociatedObject.GestureRecognizers.Add (_tapGestureRecognizer);

            // The command may have been bound before any view existed, so state is synced on
            // attach.
            CanExecuteChanged (null, null);
        }

        protected override void OnDetachingFrom (View bindable)
        {
            // Unhooks before removal so the behavior leaves no handler or recognizer on the
            // detached view.
            _tapGestureRecognizer.Tapped -= AnimateTap;
            AssociatedObject.GestureRecognizers.Remove (_tapGestureRecognizer);

            base.OnDetachingFrom (bindable);
        }

        /// <summary>
        /// Dims to 0.5 opacity over 100 ms, then returns to 1 over 250 ms. Cancelling first lets
        /// rapid taps restart the fade.
        /// </summary>
        async void AnimateTap (object sender, EventArgs e)
        {
            var img = AssociatedObject;
            if (img.IsEnabled)
            {
                img.CancelAnimations ();
                await img.FadeTo (0.5, 100, Easing.CubicOut);
                await img.FadeTo (1, 250, Easing.CubicIn);
            }
        }

        void CanExecuteChanged (object sender, EventArgs e)
        {
            if (AssociatedObject != null && Command != null)
            {
                // Stops a running fade so it cannot overwrite the opacity set below.
                AssociatedObject.CancelAnimations ();
                AssociatedObject.IsEnabled = Command.CanExecute(CommandParameter);
                // An unavailable command leaves the view disabled at half opacity.
                AssociatedObject.Opacity = Command.CanExecute (CommandParameter) ? 1.0 : 0.5;
            }
        }
    }
}
