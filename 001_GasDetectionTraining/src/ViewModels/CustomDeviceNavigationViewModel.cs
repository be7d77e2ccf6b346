/*
 * Runs the custom device creation flow: the root page lists the supported monitor types, and
 * choosing one pushes the sensors page. The chosen sensors then go to DeviceEditorPushed either
 * directly or through the units page first. The Can...Opened flags on the child view models act as
 * gates: each handler checks a flag and clears it before pushing, and cancel, back, suspension or
 * an editor push reopens them.
 */
using Xamarin.Forms;
using GasDetectionTraining.Xfvvm;
using System;
using System.Collections.Generic;
using GasDetectionTraining.Business.Domain;

namespace GasDetectionTraining.ViewModels
{
    /// <summary>
    /// View model for the custom device editing navigation.
    /// </summary>
    public class CustomDeviceNavigationViewModel : NavigationRootViewModel<CustomDeviceClassesViewModel>
    {
        public bool CanCustomDeviceNavigationOpened = true;

        public event Action<GasMonitorType, Dictionary<SensorType, Dictionary<Gas, Unit>>> DeviceEditorPushed;
        public event Action Cancelled;

        public CustomDeviceNavigationViewModel() : base(new CustomDeviceClassesViewModel())
        {
            CreateCustomDevices();
        }

        private void CreateCustomDevices()
        {
            var deviceSensors = new CustomDeviceSensorsViewModel();
            var deviceUnits = new CustomDeviceUnitsViewModel();

            Root.UseDeviceTypes(GasDetectionTraining.Business.Domain.GasMonitorTypeExtensions.SupportedTypes());

            // Both routes to the editor end here, and it reopens both gates so the flow can start
            // again.
            Action<GasMonitorType, Dictionary<SensorType, Dictionary<Gas, Unit>>> pushEditor =
                (monitor, sensors) =>
                {
                    DeviceEditorPushed?.Invoke(monitor, sensors);
                    deviceUnits.CanCustomDeviceUnitsOpened = true;
                    deviceSensors.CanDeviceSensorsOpened = true;
                };

            // The gate is cleared before awaiting PushAsync, so a type chosen while that push is
            // pending is ignored.
            Root.GasMonitorTypeChosen += async (monitorType) => {
                if (deviceSensors.CanDeviceSensorsOpened) {
                    deviceSensors.CanDeviceSensorsOpened = false;
                    deviceSensors.UseGasMonitorType(monitorType);
                    await PushAsync(deviceSensors);
                }
            };
            // Cancel and back both close the flow through Cancelled and reopen both gates.
            Root.Cancelled += () =>
            {
                Cancelled?.Invoke();
                deviceSensors.CanDeviceSensorsOpened = true;
                deviceUnits.CanCustomDeviceUnitsOpened = true;
            };
            Root.BackPressed += () =>
            {
                Cancelled?.Invoke();
                deviceSensors.CanDeviceSensorsOpened = true;
                deviceUnits.CanCustomDeviceUnitsOpened = true;
            };
            deviceSensors.SensorsChosen += async (monitor, sensors) =>
            {
                if (deviceUnits.CanCustomDeviceUnitsOpened)
                {
                    // A non-null result skips the units page and goes straight to the editor. A
                    // null result pushes the units page, and the gate reopens after that push
                    // completes.
                    var selected = deviceUnits.UseDeviceSensors(monitor, sensors);
                    deviceUnits.CanCustomDeviceUnitsOpened = false;
                    if (selected != null)
                    {
                        pushEditor(monitor, selected);
                        deviceUnits.CanCustomDeviceUnitsOpened = true;
                    }
                    else
                    {
                        await PushAsync(deviceUnits);
                        deviceUnits.CanCustomDeviceUnitsOpened = true;
                    }
                }
            };
            deviceSensors.Suspended += () =>
            {
                deviceSensors.CanDeviceSensorsOpened = true;
            };
            // While a sensors selection is pending, the units gate is false, so units chosen then
            // are dropped.
            deviceUnits.UnitsChosen += (type, dictionary) => {
                if (deviceUnits.CanCustomDeviceUnitsOpened)
                {
                    deviceUnits.CanCustomDeviceUnitsOpened = false;
                    deviceSensors.CanDeviceSensorsOpened = true;
                    pushEditor(type, dictionary);
                }
            };
        }
    }
}
