/*
 * Builds the scenario editor page in code, wiring every control by property name to the page's
 * binding context. Labels come from Translate and colors and styles from app-wide resources.
 */
using GasDetectionTraining.Business.Domain;
using GasDetectionTraining.Xfvvm.Behaviors;
using GasDetectionTraining.Xfvvm.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GasDetectionTraining.Views
{
    public partial class CustomScenarioEditorView : ContentPage
    {
        /// <summary>
        /// The first phase's column span is bound, and the second phase column shows only when
        /// HasSecondPhase is true.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary
            {
                { "false", false },
                { "true", true },
                {
                    "AlarmBackgroundColorConverter",
                    new AlarmColorConverter { AlarmColor = (Color)Resource("Red"), DefaultColor = (Color)Resource("Gray3") }
                },
                {
                    "AlarmTextColorConverter",
                    new AlarmColorConverter { AlarmColor = (Color)Resource("White"), DefaultColor = (Color)Resource("Gray4") }
                },
                {
                    "AlarmUnitTextColorConverter",
                    new AlarmColorConverter { AlarmColor = (Color)Resource("White"), DefaultColor = (Color)Resource("Gray5") }
                },
                {
                    "DeviceAlarmColorConverter",
                    new AlarmColorConverter { AlarmColor = (Color)Resource("Gray1"), DefaultColor = (Color)Resource("Gray5") }
                },
                {
                    "PlayPhaseConverter",
                    new SwitchImageConverter { ImageFalse = ImageSource.FromFile("play.png"), ImageTrue = ImageSource.FromFile("pause.png") }
                },
                {
                    "BatteryAlarmImageSwitchConverter",
                    new SwitchImageConverter { ImageFalse = ImageSource.FromFile("device_battery_default.png"), ImageTrue = ImageSource.FromFile("device_battery_selected.png") }
                },
                {
                    "WarningAlarmImageSwitchConverter",
                    new SwitchImageConverter { ImageFalse = ImageSource.FromFile("device_hint_default.png"), ImageTrue = ImageSource.FromFile("device_hint_selected.png") }
                },
                {
                    "ErrorAlarmImageSwitchConverter",
                    new SwitchImageConverter { ImageFalse = ImageSource.FromFile("device_failure_default.png"), ImageTrue = ImageSource.FromFile("device_failure_selected.png") }
                }
            };

            Title = Translate("CustomScenarioEditor_Title");
            BackgroundColor = (Color)Resource("White");

            var abortItem = new ToolbarItem
            {
                IsDestructive = true,
                Order = ToolbarItemOrder.Primary,
                Priority = 0,
                Text = Translate("CustomScenarioEditor_Toolbar_Abort")
            };
            abortItem.SetBinding(MenuItem.CommandProperty, "Abort");
            ToolbarItems.Add(abortItem);

            var saveItem = new ToolbarItem
            {
                IsDestructive = true,
                Order = ToolbarItemOrder.Primary,
                Priority = 0,
                Text = Translate("CustomScenarioEditor_Toolbar_Save")
            };
            saveItem.SetBinding(MenuItem.CommandProperty, "Save");
            ToolbarItems.Add(saveItem);

            var root = new StackLayout { Spacing = 1 };

            // Scenario name
            var nameLayout = new StackLayout
            {
                Padding = new Thickness(15),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Spacing = 15
            };
            nameLayout.Children.Add(new Label
            {
                Text = Translate("CustomScenarioEditor_Name_Text"),
                VerticalOptions = LayoutOptions.Center
            });
            var nameEntry = new Entry
            {
                BackgroundColor = Color.FromHex("#EDEDED"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Placeholder = Translate("CustomScenarioEditor_Name_Placeholder"),
                TextColor = Color.FromHex("#424242"),
                VerticalOptions = LayoutOptions.Center
            };
            nameEntry.SetBinding(Entry.TextProperty, new Binding("Name", BindingMode.TwoWay));
            nameLayout.Children.Add(nameEntry);
            root.Children.Add(nameLayout);

            // Phase header and sensor list
            var phaseLayout = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var headerGrid = new Grid
            {
                ColumnSpacing = 1,
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.Start
            };
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60) });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

            var deviceTypeCell = new StackLayout { Style = (Style)Resource("CellLightStyle") };
            Grid.SetColumn(deviceTypeCell, 0);
            var deviceTypeLabel = new Label
            {
                Style = (Style)Resource("LabelHeaderStyle"),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            deviceTypeLabel.SetBinding(Label.TextProperty, "DeviceType");
            deviceTypeCell.Children.Add(deviceTypeLabel);
            headerGrid.Children.Add(deviceTypeCell);

            var firstPhaseCell = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Style = (Style)Resource("CellDarkStyle")
            };
            Grid.SetColumn(firstPhaseCell, 1);
            firstPhaseCell.SetBinding(Grid.ColumnSpanProperty, "FirstPhaseColumnSpan");
            var firstPhaseLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Style = (Style)Resource("LabelHeaderStyle"),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            firstPhaseLabel.SetBinding(Label.TextProperty, "FirstPhaseName");
            firstPhaseCell.Children.Add(firstPhaseLabel);
            var deleteFirstPhaseImage = new Image
            {
                Source = ImageSource.FromFile("delete.png"),
                VerticalOptions = LayoutOptions.Start
            };
            deleteFirstPhaseImage.SetBinding(VisualElement.IsVisibleProperty, "HasSecondPhase");
            var deleteFirstPhaseTap = new TapGestureRecognizer();
            deleteFirstPhaseTap.SetBinding(TapGestureRecognizer.CommandProperty, "DeleteFirstPhase");
            deleteFirstPhaseImage.GestureRecognizers.Add(deleteFirstPhaseTap);
            firstPhaseCell.Children.Add(deleteFirstPhaseImage);
            headerGrid.Children.Add(firstPhaseCell);

            var secondPhaseCell = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Style = (Style)Resource("CellDarkStyle")
            };
            Grid.SetColumn(secondPhaseCell, 2);
            secondPhaseCell.SetBinding(VisualElement.IsVisibleProperty, "HasSecondPhase");
            var secondPhaseLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Style = (Style)Resource("LabelHeaderStyle"),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            secondPhaseLabel.SetBinding(Label.TextProperty, "SecondPhaseName");
            secondPhaseCell.Children.Add(secondPhaseLabel);
            var deleteSecondPhaseImage = new Image
            {
                Source = ImageSource.FromFile("delete.png"),
                VerticalOptions = LayoutOptions.Start
            };
            var deleteSecondPhaseTap = new TapGestureRecognizer();
            deleteSecondPhaseTap.SetBinding(TapGestureRecognizer.CommandProperty, "DeleteSecondPhase");
            deleteSecondPhaseImage.GestureRecognizers.Add(deleteSecondPhaseTap);
            secondPhaseCell.Children.Add(deleteSecondPhaseImage);
            headerGrid.Children.Add(secondPhaseCell);

            phaseLayout.Children.Add(headerGrid);

            var sensorScrollView = new ScrollView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            var sensorList = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing = 1
            };
            var itemsSourceBehavior = new ItemsSourceBehavior();
            itemsSourceBehavior.SetBinding(ItemsSourceBehavior.ItemsSourceProperty, "Items");
            var sensorTemplateSelector = new SensorTemplateSelector
            {
                GasTemplate = new DataTemplate(LoadGasTemplate),
                AlarmTemplate = new DataTemplate(LoadAlarmTemplate)
            };
            itemsSourceBehavior.SetValue(ItemsSourceBehavior.ItemTemplateSelectorProperty, sensorTemplateSelector);
            sensorList.Behaviors.Add(itemsSourceBehavior);
            sensorScrollView.Content = sensorList;
            phaseLayout.Children.Add(sensorScrollView);

            root.Children.Add(phaseLayout);

            // Phase navigation bar
            var navigationGrid = new Grid { ColumnSpacing = 0 };
            navigationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            navigationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            navigationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            navigationGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });

            navigationGrid.Children.Add(new BoxView { BackgroundColor = (Color)Resource("Gray2") });

            var previousPhaseButton = new Button
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Image = "back.png",
                Style = (Style)Resource("ButtonBarPrimaryStyle"),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(previousPhaseButton, 1);
            previousPhaseButton.SetBinding(Button.CommandProperty, "ShowPreviousPhase");
            navigationGrid.Children.Add(previousPhaseButton);

            var nextPhaseButton = new Button
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Style = (Style)Resource("ButtonBarPrimaryStyle"),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(nextPhaseButton, 2);
            nextPhaseButton.SetBinding(Button.CommandProperty, "ShowOrCreateNextPhase");
            nextPhaseButton.SetBinding(Button.ImageProperty, "ShowOrCreateNextPhaseImage");
            navigationGrid.Children.Add(nextPhaseButton);

            root.Children.Add(navigationGrid);

            Content = root;
        }

        private static string Translate(string key)
        {
            // Calls the translate markup extension directly, outside XAML, with a null service
            // provider.
            return (string)((IMarkupExtension)new TranslateExtension { Key = key }).ProvideValue(null);
        }

        private static object Resource(string key)
        {
            // Reads app-wide resources, not this page's Resources; a missing key makes the indexer
            // throw.
            return Application.Current.Resources[key];
        }
    }
}
