/*
 * A ViewCell that runs its bound Command with a null parameter when tapped. The base OnTapped, and
 * with it the Tapped event, runs only when a command is set and CanExecute returns true.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace GasDetectionTraining.Controls
{
    public class ViewCellWithCommand : ViewCell
    {
        public ViewCellWithCommand()
        {
        }

        protected override void OnTapped()
        {
            if (Command != null && Command.CanExecute(null))
            {
                Command.Execute(null);
                base.OnTapped();
            }
        }

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ViewCellWithCommand), null, BindingMode.TwoWay);
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

    }
}
