/*
 * Builds the settings navigation: the root SettingsViewModel opens either a list of user-created
 * gas monitors or a list of custom scenarios, and each list opens its editors as modal pages.
 * Child view models are created once per constructor call and wired through closures, so the same
 * editor instance is reused for every edit. Each editor has a Can...Opened flag that is cleared
 * when it is pushed and set again when it closes, which drops repeated taps while it is open.
 * Changes go into Repository's monitor list, followed by Repository.Save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GasDetectionTraining.Business.Domain;
using GasDetectionTraining.Business.Training;
using GasDetectionTraining.Extensions;
using GasDetectionTraining.Xfvvm;
using Xamarin.Forms;

namespace GasDetectionTraining.ViewModels
{
    public class SettingsNavigationViewModel : NavigationRootViewModel<SettingsViewModel>
    {

        /// <summary>
        /// Shared by both root entries. It is cleared while a PushAsync is awaited, so a second tap
        /// on either entry during that push is ignored. It is set again once the push finishes, not
        /// when the page is closed.
        /// </summary>
        private bool canOpen = true;

        public SettingsNavigationViewModel()
            : base(new SettingsViewModel())
        {
            InitCustomDevices();
            InitCustomScenarios();
        }

        private void InitCustomDevices()
        {
            var customDevices = new CustomDevicesViewModel();

            var deviceEditor = new CustomDeviceEditorViewModel();

            var deviceAlarms = new CustomDeviceAlarmsEditorViewModel();

            var customDeviceNavigation = new CustomDeviceNavigationViewModel();

            // A local flag captured by the close handlers of all three device pop-ups, so only one
            // modal close runs at a time.
            bool canClosePopUp = true;

            Root.CustomDevicesChosen += async () =>
            {
                if (canOpen)
                {
                    canOpen = false;
                    await PushAsync(customDevices);
                    canOpen = true; 
                }
            };

            // Only monitors with Creator.User are listed here, both now and on each refresh.
            customDevices.UseGasMonitors(Repository.GasMonitors.Where(p => p.Creator == Creator.User));

            customDevices.CustomGasMonitorCreated += async () =>
            {
                if (customDeviceNavigation.CanCustomDeviceNavigationOpened)
                {
                    customDeviceNavigation.CanCustomDeviceNavigationOpened = false;
                    await PushModalAsync(customDeviceNavigation);
                }
            };

            // The editor is loaded with the chosen monitor before being shown, and stays locked
            // until Cancelled or GasMonitorSaved resets its flag.
            customDevices.CustomGasMonitorChosen += async gasMonitor =>
            {
                if (deviceEditor.CanCustomDeviceEditorOpened)
                {
                    deviceEditor.CanCustomDeviceEditorOpened = false;
                    deviceEditor.UseGasMonitor(gasMonitor);
                    await PushModalAsync(deviceEditor);
                }
            };

            customDevices.CustomDeviceDeleted += gasMonior =>
            {
                Repository.GasMonitors.Remove(gasMonior);
                Repository.Save();

            };

            // The reopen flag is reset before the pop. canClosePopUp stays false until the pop
            // finishes, which blocks a second close.
            customDeviceNavigation.Cancelled += async () =>
            {
                if (canClosePopUp)
                {
                    canClosePopUp = false;

                    customDeviceNavigation.CanCustomDeviceNavigationOpened = true;
                    await PopModalAsync();

                    canClosePopUp = true;
                }
            };

            // Swaps pop-ups: the editor is configured with the chosen monitor and sensors, the
            // navigation modal is closed, then the editor is opened. The navigation flag stays
            // cleared until the editor is cancelled or saves.
            customDeviceNavigation.DeviceEditorPushed += async (monitor, sensors) =>
            {
                deviceEditor.CanCustomDeviceEditorOpened = true;
                deviceEditor.UseConfiguration(monitor, sensors);
                await PopModalAsync();
                await PushModalAsync(deviceEditor);
            };

            deviceEditor.Cancelled += async () =>
            {
                if (canClosePopUp)
                {
                    canClosePopUp = false;
                    await PopModalAsync();
                    // Both flags are reset because the editor may have been reached through the
                    // navigation pop-up, whose flag is still cleared at that point.
                    customDeviceNavigation.CanCustomDeviceNavigationOpened = true;
                    deviceEditor.CanCustomDeviceEditorOpened = true;
                    canClosePopUp = true;
                }
             
            };

            deviceEditor.GasMonitorSaved += async gasMonitor =>
            {
                // New monitors are added; the list is refreshed after every save, as its rows
                // copy a monitor's name and gases when they are made.
                if (!Repository.GasMonitors.Contains(gasMonitor))
                {
                    Repository.GasMonitors.Add(gasMonitor);
                }

                customDevices.UseGasMonitors(Repository.GasMonitors
                    .Where(g => g.Creator == Creator.User));

                Repository.Save();

                customDeviceNavigation.CanCustomDeviceNavigationOpened = true;
                deviceEditor.CanCustomDeviceEditorOpened = true;

                await PopModalAsync();
            };

            // Copies the gas's unit, value domain, thresholds and acknowledge settings into the
            // alarms editor, so it opens with the current values of the gas being edited.
            deviceEditor.HandleChangeAlarm += async (gas, unit, valueDomain, chosenAlarm, a1, a2, alarm1acknowledgeable, alarm2acknowledgeable) =>
            {
                if (deviceAlarms.CanCustomDeviceEditorOpened)
                {
                    deviceAlarms.CanCustomDeviceEditorOpened = false;
                    deviceAlarms.Gas = gas;
                    deviceAlarms.Unit = unit;
                    deviceAlarms.Minimum = valueDomain.Minimum;
                    deviceAlarms.Maximum = valueDomain.Maximum;
                    deviceAlarms.Increment = valueDomain.Increment;
                    deviceAlarms.Digits = valueDomain.Digits;
                    deviceAlarms.Precision = valueDomain.Precision;
                    deviceAlarms.Alarm1 = a1;
                    deviceAlarms.Alarm2 = a2;
                    deviceAlarms.IsAlarm1Acknowledgeable = alarm1acknowledgeable;
                    deviceAlarms.IsAlarm2Acknowledgeable = alarm2acknowledgeable;
                    deviceAlarms.ChosenAlarm = chosenAlarm;
                    await PushModalAsync(deviceAlarms);
                }
            };

            deviceAlarms.Cancelled += async () =>
            {
                if (canClosePopUp)
                {
                    canClosePopUp = false;
                    await PopModalAsync();
                    deviceAlarms.CanCustomDeviceEditorOpened = true;
                    canClosePopUp = true;
                }
            };

            // The new thresholds and alarm settings go back to the device editor before the pop,
            // so they are in place when the editor is visible again.
            deviceAlarms.Saved += async (gas, a1, a2, alarm1, alarm2) =>
            {
                if (canClosePopUp)
                {
                    canClosePopUp = false;
                    deviceEditor.UpdateAlarms(gas, a1, a2, alarm1, alarm2);
                    await PopModalAsync();
                    deviceAlarms.CanCustomDeviceEditorOpened = true;
                    canClosePopUp = true;
                }
                    
            };
        }

        private void InitCustomScenarios()
        {
            var customScenarios = new CustomScenariosViewModel();

            var customScenarioDevices = new CustomScenarioDevicesViewModel();

            var customScenarioEditor = new CustomScenarioEditorViewModel();

            var gasValueEditor = new GasValueEditorViewModel();

            var deviceAlarmEditor = new DeviceAlarmEditorViewModel();

            // Remembers the phase whose gas value or device alarm is being edited, so
            // GasValueSended and DeviceAlarmSended apply the result to that phase; both editors
            // share it. Example: opening the value editor for phase 2 sets it to 2, and the sent
            // value goes to UpdateGasValue(2, ...).
            int chosenPhase = 0;

            customScenarios.ShouldCreateNewScenario += async () =>
            {
                // Scenario creation offers every monitor, not only user-created ones, and the list
                // is rebuilt from Repository each time.
                customScenarioDevices.UseGasMonitors(Repository.GasMonitors);
                await PushAsync(customScenarioDevices);
            };

            customScenarios.CustomScenarioChosen += async (gasMonitor, scenario) =>
            {
                if (customScenarioEditor.CanEditorOpened)
                {
                    customScenarioEditor.CanEditorOpened = false;
                    customScenarioEditor.UseScenario(gasMonitor, scenario);
                    await PushModalAsync(customScenarioEditor); 
                }
            };

            customScenarios.CustomScenarioDeleted += (gasMonitor, scenario) =>
            {
                gasMonitor.Scenarios.Remove(scenario);
                Repository.Save();
            };

            // Closes the device list first, so the editor for the new empty Scenario opens as a
            // modal above the scenario list.
            customScenarioDevices.GasMonitorChosen += async gasMonitor =>
            {
                if (customScenarioEditor.CanEditorOpened)
                {
                    customScenarioEditor.CanEditorOpened = false;
                    await PopAsync();
                    customScenarioEditor.UseScenario(gasMonitor, new Scenario());
                    await PushModalAsync(customScenarioEditor); 
                }
            };

            // Sets IsCustomScenarioActive and gives the editor the sensor's range, step,
            // precision, digits and its A1, A2 and neutral targets, plus the phase's current
            // value, before it is shown. The title is the localized gas name.
            customScenarioEditor.HandleChangeGasValue += async (phase, sensor, value) =>
            {
                if (gasValueEditor.CanValueEditorOpened)
                {
                    gasValueEditor.IsCustomScenarioActive = true;
                    gasValueEditor.CanValueEditorOpened = false;
                    chosenPhase = phase;
                    gasValueEditor.Title = EnumExtensions.LocalizedString(sensor.Gas);
                    gasValueEditor.Gas = sensor.Gas;
                    gasValueEditor.Unit = sensor.Unit;
                    gasValueEditor.ValueMinimum = sensor.Minimum;
                    gasValueEditor.ValueMaximum = sensor.Maximum;
                    gasValueEditor.ValueIncrement = sensor.Increment;
                    gasValueEditor.TargetValueA1 = sensor.A1;
                    gasValueEditor.TargetValueA2 = sensor.A2;
                    gasValueEditor.TargetValueNeutral = sensor.Neutral;
                    gasValueEditor.Precision = sensor.Precision;
                    gasValueEditor.Digits = sensor.Digits;
                    gasValueEditor.ActualValue = value;
                    await PushModalAsync(gasValueEditor); 
                }
            };

            customScenarioEditor.HandleChangeDeviceAlarm += async (phase, alarm) =>
            {
                if (deviceAlarmEditor.CanAlarmEditorOpened)
                {
                    deviceAlarmEditor.CanAlarmEditorOpened = false;
                    chosenPhase = phase;
                    deviceAlarmEditor.Alarm = alarm;
                    await PushModalAsync(deviceAlarmEditor); 
                }
            };

            customScenarioEditor.Aborted += async () =>
            {
                customScenarioEditor.CanEditorOpened = true;
                await PopModalAsync();
            };

            // A new scenario is attached to its monitor only once; an edited one is already in the
            // list. The scenario list is rebuilt after Save so it shows the change.
            customScenarioEditor.Saved += async (gasMonitor, scenario) =>
            {
                if (!gasMonitor.Scenarios.Contains(scenario))
                {
                    gasMonitor.Scenarios.Add(scenario); 
                }
                Repository.Save();
                customScenarios.UseGasMonitors(Repository.GasMonitors);
                customScenarioEditor.CanEditorOpened = true;
                await PopModalAsync();
            };

            // Writes the edited value into the phase noted in chosenPhase, then unlocks the editor
            // and closes it.
            gasValueEditor.GasValueSended += async (gas, value) =>
            {
                customScenarioEditor.UpdateGasValue(chosenPhase, gas, value);
                gasValueEditor.CanValueEditorOpened = true;
                await PopModalAsync();
            };

            gasValueEditor.GasValueEditCanceled += async () =>
            {
                gasValueEditor.CanValueEditorOpened = true;
                await PopModalAsync();
            };

            deviceAlarmEditor.DeviceAlarmCanceled += async () =>
            {
                deviceAlarmEditor.CanAlarmEditorOpened = true;
                await PopModalAsync();
            };

            // Works like GasValueSended, but for the device alarm of the chosen phase.
            deviceAlarmEditor.DeviceAlarmSended += async alarm =>
            {
                customScenarioEditor.UpdateDeviceAlarm(chosenPhase, alarm);
                deviceAlarmEditor.CanAlarmEditorOpened = true;
                await PopModalAsync();
            };

            // Uses the shared canOpen flag and reloads all monitors before each push, so scenarios
            // saved or deleted since the last visit are shown.
            Root.CustomScenariosChosen += async () =>
            {
                if (canOpen)
                {
                    canOpen = false;
                    customScenarios.UseGasMonitors(Repository.GasMonitors);
                    await PushAsync(customScenarios);
                    canOpen = true; 
                }
            };
        }
    }
}
