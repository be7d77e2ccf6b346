/*
 * Opens links from the legal note page. CallUri, created on first read, passes its parameter to
 * Device.OpenUri, and that parameter must be an absolute URI string or the Uri constructor throws.
 */
using GasDetectionTraining.Xfvvm;
using System.Windows.Input;
using Xamarin.Forms;

namespace GasDetectionTraining.ViewModels
{
    public class LegalNoteViewModel : ViewModelBase
    {
        private ICommand _callUri;

        public ICommand CallUri => _callUri
            ?? (_callUri = new Command((uri) => DeviceOpenUri(uri as string)));

        private void DeviceOpenUri(string uri)
        {
            Device.OpenUri(new System.Uri(uri));
        }
    }
}
