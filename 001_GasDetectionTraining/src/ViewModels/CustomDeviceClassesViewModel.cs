using System;
using System.Collections.Generic;
using GasDetectionTraining.Business.Domain;
using GasDetectionTraining.Xfvvm;
using GasDetectionTraining.Extensions;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using System.Linq;
using GasDetectionTraining.Business.Training;

namespace GasDetectionTraining.ViewModels
{
    /// <summary>
    /// View model for the edit device sensors (from device).
    /// </summary>
    public class CustomDeviceClassesViewModel : ViewModelBase
    {
        private readonly ObservableCollection<CustomGasMonitorClassWrapper> _deviceTypes = new ObservableCollection<CustomGasMonitorClassWrapper>();

        /// <summary>
        /// Available device classes.
        /// </summary>
        public ReadOnlyObservableCollection<CustomGasMonitorClassWrapper> DeviceTypes { get; private set; }

        /// <summary>
        /// Occurs when device class is chosen from device types.
        /// </summary>
        public event Action<GasMonitorType> GasMonitorTypeChosen;

        /// <summary>
        /// Occurs when the user wants to cancel sensors editing.
        /// </summary>
        public event Action Cancelled;

        /// <summary>
        /// Occurs when the user wants to cancel creating custom device.
        /// </summary>
        public event Action BackPressed;

        /// <summary>
        /// Command for cancel editing.
        /// </summary>
        public Command Cancel { get; private set; }

        /// <summary>
        /// Command for going back.
        /// </summary>
        public Command PressBack { get; private set; }

        public bool CanCustomDeviceClassesOpened = true;

        /// <summary>
        /// Initializes a new instance of <see cref="CustomDeviceClassesViewModel"/> class.
        /// </summary>
        public CustomDeviceClassesViewModel()
            : base()
        {
            // The view sees a read-only window over _deviceTypes, so only UseDeviceTypes changes
            // the list.
            DeviceTypes = new ReadOnlyObservableCollection<CustomGasMonitorClassWrapper>(_deviceTypes);

            Cancel = new Command(() => {
                Cancelled?.Invoke();
            });

            PressBack = new Command(() => {
                BackPressed?.Invoke();
            });
        }

        /// <summary>
        /// Uses the collection of gas monitor types.
        /// </summary>
        /// <param name="deviceTypes">The gas monitor types.</param>
        /// <exception cref="ArgumentNullException"> <paramref name="deviceTypes"/> is <c>null</c>. </exception>
        public void UseDeviceTypes(ICollection<GasMonitorType> deviceTypes)
        {
            if (deviceTypes == null)
            {
                throw new ArgumentNullException(nameof(deviceTypes));
            }

            // The old entries are replaced, not merged, so calling this again never leaves
            // duplicates.
            _deviceTypes.Clear();
            foreach (GasMonitorType type in deviceTypes)
            {
                // Each wrapper keeps its parent so its Select command can raise the parent's
                // event.
                _deviceTypes.Add(new CustomGasMonitorClassWrapper(this, type));
            }
        }

        /// <summary>
        /// Wrapper for gas monitor type.
        /// </summary>
        public class CustomGasMonitorClassWrapper : ObservableBase
        {
            /// <summary>
            /// Initializes a new instance of <see cref="CustomGasMonitorClassWrapper"/> class.
            /// </summary>
            /// <param name="parent">Parent of the class.</param>
            /// <param name="type">Type of wrapping gas monitor class.</param>
            internal CustomGasMonitorClassWrapper(CustomDeviceClassesViewModel parent, GasMonitorType type)
            {
                // The name is read once, when the wrapper is built, so a later language change
                // does not update it.
                Name = type.LocalizedString();

                Select = new Command(() => {
                    // The type is captured per wrapper, so each row reports its own class.
                    parent.GasMonitorTypeChosen?.Invoke(type);
                });
            }

            /// <summary>
            /// Name of the class.
            /// </summary>
            public string Name { get; private set; }

            /// <summary>
            /// Command for picking the class.
            /// </summary>
            public System.Windows.Input.ICommand Select { get; private set; }
        }
    }
}
