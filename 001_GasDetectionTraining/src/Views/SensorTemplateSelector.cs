/*
 * Picks a data template per sensor list item: gas-reading wrappers from the trainer and both
 * editors get the gas template, everything else the alarm one.
 */
using GasDetectionTraining.ViewModels;
using Xamarin.Forms;

namespace GasDetectionTraining.Views
{
    public class SensorTemplateSelector : Xfvvm.DataTemplateSelector
    {
        public DataTemplate GasTemplate { get; set; }
        public DataTemplate ScenarioGasTemplate { get; set; }
        
        public DataTemplate AlarmTemplate { get; set; }
        public DataTemplate ScenarioAlarmTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, BindableObject container)
        {
			if (item is GasMonitorTrainerViewModel.SensorWrapper || item is CustomScenarioEditorViewModel.GasWrapper ||
			    item is CustomDeviceEditorViewModel.SensorWrapper)
				return GasTemplate;

			// Any other item, null included, falls through to the alarm template.
			return AlarmTemplate;
        }
    }
}
