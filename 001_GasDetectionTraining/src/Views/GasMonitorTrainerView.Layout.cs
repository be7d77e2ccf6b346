/*
 * Builds the trainer page in code. It first fills the page resources with alarm color converters
 * and image converters. It then adds toolbar items bound to view-model commands. Finally it adds
 * two stacked layouts, live readings and scenario readings, and the IsScenarioEnabled binding
 * shows one and hides the other. Each layout has a header grid and a scrolling sensor list, fed by
 * its own ItemsSourceBehavior and template selector.
 */
using System;
using System.Diagnostics;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

using GasDetectionTraining.ViewModels;
using GasDetectionTraining.Services;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using System.Threading.Tasks;
using GasDetectionTraining.Business;
using GasDetectionTraining.Xfvvm.Behaviors;
using GasDetectionTraining.Xfvvm.Localization;
using System.Threading;
using System.Collections.Generic;
using GasDetectionTraining.Business.Domain;

namespace GasDetectionTraining.Views {
    public partial class GasMonitorTrainerView : ContentPage, IDisposable {
        /// <summary>
        /// BehaviorOne fills the live list and BehaviorTwo fills the scenario list.
        /// </summary>
        ItemsSourceBehavior BehaviorOne;
        ItemsSourceBehavior BehaviorTwo;

        /// <summary>
        /// Resources is assigned before any StaticResource call, so that keys added here, such as
        /// "false" and the converters, resolve. Keys not added here, such as the colors and
        /// EqualityConverter, fall back to the application resources.
        /// </summary>
        void InitializeComponent() {
            var resources = new ResourceDictionary();
            Resources = resources;
            resources.Add("false", false);
            resources.Add("true", true);
            resources.Add("AlarmBackgroundColorConverter", new AlarmColorConverter {
                AlarmColor = (Color)StaticResource("Red"),
                DefaultColor = (Color)StaticResource("Gray3")
            });
            resources.Add("AlarmTextColorConverter", new AlarmColorConverter {
                AlarmColor = (Color)StaticResource("White"),
                DefaultColor = (Color)StaticResource("Gray4")
            });
            resources.Add("AlarmUnitTextColorConverter", new AlarmColorConverter {
                AlarmColor = (Color)StaticResource("White"),
                DefaultColor = (Color)StaticResource("Gray5")
            });
            resources.Add("DeviceAlarmColorConverter", new AlarmColorConverter {
                AlarmColor = (Color)StaticResource("Gray1"),
                DefaultColor = (Color)StaticResource("Gray5")
            });
            resources.Add("PlayPhaseConverter", new SwitchImageConverter {
                ImageTrue = ImageSource.FromFile("pause.png"),
                ImageFalse = ImageSource.FromFile("play.png")
            });
            resources.Add("BatteryAlarmImageSwitchConverter", new SwitchImageConverter {
                ImageTrue = ImageSource.FromFile("device_battery_selected.png"),
                ImageFalse = ImageSource.FromFile("device_battery_default.png")
            });
            resources.Add("WarningAlarmImageSwitchConverter", new SwitchImageConverter {
                ImageTrue = ImageSource.FromFile("device_hint_selected.png"),
                ImageFalse = ImageSource.FromFile("device_hint_default.png")
            });
            resources.Add("ErrorAlarmImageSwitchConverter", new SwitchImageConverter {
                ImageTrue = ImageSource.FromFile("device_failure_selected.png"),
                ImageFalse = ImageSource.FromFile("device_failure_default.png")
            });

            Title = Translate("GasMonitorTraining_Title");
            BackgroundColor = (Color)StaticResource("White");

            var finishItem = new ToolbarItem {
                Text = Translate("GasMonitorTraining_Toolbar_Finish"),
                Order = ToolbarItemOrder.Primary,
                Priority = 0
            };
            finishItem.SetBinding(MenuItem.CommandProperty, "FinishTraining");
            finishItem.SetValue(MenuItem.IsDestructiveProperty, true);
            ToolbarItems.Add(finishItem);

            ToolbarItems.Add(CreateMenuItem("GasMonitorTraining_Toolbar_Students", 1, "OpenTrainingForStudents", "add_student.png"));
            ToolbarItems.Add(CreateMenuItem("ChooseScenarioEditor_Title", 2, "ChooseScenario", "scenarios.png"));
            ToolbarItems.Add(CreateMenuItem("GasMonitorTraining_Toolbar_Phases", 3, "ChoosePhase", "phases.png"));

            // Live readings, shown while no scenario runs
            var liveLayout = new StackLayout {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 1
            };
            liveLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsScenarioEnabled",
                converter: (IValueConverter)StaticResource("EqualityConverter"),
                converterParameter: StaticResource("false")));

            var liveHeader = new Grid {
                VerticalOptions = LayoutOptions.Start,
                ColumnSpacing = 1
            };
            AddStarColumns(liveHeader, 3);
            liveHeader.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60) });

            var liveNameLabel = new Label();
            liveNameLabel.SetBinding(Label.TextProperty, "GasMonitorName");
            var liveNameCell = CreateHeaderCell("CellLightStyle", liveNameLabel);
            Grid.SetColumn(liveNameCell, 0);
            liveHeader.Children.Add(liveNameCell);

            var liveValuesCell = CreateHeaderCell("CellDarkStyle", new Label { Text = Translate("GasMonitorTrainerView_Values") });
            Grid.SetColumn(liveValuesCell, 1);
            Grid.SetColumnSpan(liveValuesCell, 2);
            liveHeader.Children.Add(liveValuesCell);

            liveLayout.Children.Add(liveHeader);

            BehaviorOne = new ItemsSourceBehavior();
            var liveSelector = new SensorTemplateSelector {
                GasTemplate = new DataTemplate(LoadLiveGasTemplate),
                AlarmTemplate = new DataTemplate(LoadLiveAlarmTemplate)
            };
            liveLayout.Children.Add(CreateSensorList(BehaviorOne, liveSelector));

            // Scenario readings, shown while a scenario runs
            var scenarioLayout = new StackLayout {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0
            };
            scenarioLayout.SetBinding(VisualElement.IsVisibleProperty, "IsScenarioEnabled");

            var scenarioHeader = new Grid {
                VerticalOptions = LayoutOptions.Start,
                ColumnSpacing = 1,
                RowSpacing = 0
            };
            AddStarColumns(scenarioHeader, 3);
            scenarioHeader.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60) });
            scenarioHeader.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

            var scenarioNameLabel = new Label();
            scenarioNameLabel.SetBinding(Label.TextProperty, "GasMonitorName");
            var scenarioNameCell = CreateHeaderCell("CellLightStyle", scenarioNameLabel);
            Grid.SetColumn(scenarioNameCell, 0);
            scenarioHeader.Children.Add(scenarioNameCell);

            var scenarioValuesCell = CreateHeaderCell("CellDarkStyle", new Label { Text = Translate("GasMonitorTrainerView_Values") });
            Grid.SetColumn(scenarioValuesCell, 1);
            scenarioHeader.Children.Add(scenarioValuesCell);

            var nextPhaseLabel = new Label();
            nextPhaseLabel.SetBinding(Label.TextProperty, "NextPhaseName");
            var nextPhaseCell = CreateHeaderCell("CellDarkStyle", nextPhaseLabel);
            Grid.SetColumn(nextPhaseCell, 2);
            scenarioHeader.Children.Add(nextPhaseCell);

            scenarioLayout.Children.Add(scenarioHeader);

            BehaviorTwo = new ItemsSourceBehavior();
            var scenarioSelector = new SensorTemplateSelector {
                GasTemplate = new DataTemplate(LoadScenarioGasTemplate),
                AlarmTemplate = new DataTemplate(LoadScenarioAlarmTemplate)
            };
            scenarioLayout.Children.Add(CreateSensorList(BehaviorTwo, scenarioSelector));

            var progressBar = new ProgressBar { VerticalOptions = LayoutOptions.EndAndExpand };
            progressBar.SetBinding(VisualElement.IsVisibleProperty, "IsScenarioEnabled");
            progressBar.SetBinding(ProgressBar.ProgressProperty, "ScenarioProgress");
            scenarioLayout.Children.Add(progressBar);

            var playButton = new StackLayout {
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = (Color)StaticResource("Gray2"),
                HeightRequest = 50
            };
            playButton.SetBinding(VisualElement.IsVisibleProperty, "IsScenarioEnabled");
            var playTap = new TapGestureRecognizer();
            playTap.SetBinding(TapGestureRecognizer.CommandProperty, "PressScenarioButton");
            playButton.GestureRecognizers.Add(playTap);

            var playImage = new Image {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 50,
                Aspect = Aspect.AspectFit
            };
            playImage.SetBinding(Image.SourceProperty, new Binding("IsPhaseRunning",
                converter: (IValueConverter)StaticResource("PlayPhaseConverter"),
                converterParameter: StaticResource("true")));
            playButton.Children.Add(playImage);

            scenarioLayout.Children.Add(playButton);

            var root = new StackLayout();
            root.Children.Add(liveLayout);
            root.Children.Add(scenarioLayout);
            Content = root;

            // Dispose finds the two behaviors by name.
            INameScope nameScope = new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("BehaviorOne", BehaviorOne);
            nameScope.RegisterName("BehaviorTwo", BehaviorTwo);
        }

        ToolbarItem CreateMenuItem(string textKey, int priority, string commandPath, string icon) {
            var item = new ToolbarItem {
                Text = Translate(textKey),
                Order = ToolbarItemOrder.Secondary,
                Priority = priority
            };
            item.SetBinding(MenuItem.CommandProperty, commandPath);
            // The string converts implicitly to a FileImageSource that names the icon file.
            item.SetValue(MenuItem.IconProperty, (FileImageSource)icon);
            return item;
        }

        static void AddStarColumns(Grid grid, int count) {
            for (int i = 0; i < count; i++) {
                // Equal star weights give each column the same share, so three columns take a
                // third each.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            }
        }

        StackLayout CreateHeaderCell(string styleKey, Label label) {
            var cell = new StackLayout { Style = (Style)StaticResource(styleKey) };
            label.Style = (Style)StaticResource("LabelHeaderStyle");
            label.VerticalOptions = LayoutOptions.CenterAndExpand;
            cell.Children.Add(label);
            return cell;
        }

        static ScrollView CreateSensorList(ItemsSourceBehavior behavior, SensorTemplateSelector selector) {
            var list = new StackLayout {
                Spacing = 1,
                Padding = new Thickness(0)
            };
            // Both lists bind the same "Items" path and differ only in their templates.
            behavior.SetBinding(ItemsSourceBehavior.ItemsSourceProperty, "Items");
            behavior.SetValue(ItemsSourceBehavior.ItemTemplateSelectorProperty, selector);
            list.Behaviors.Add(behavior);
            return new ScrollView {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = list
            };
        }

        object StaticResource(string key) {
            // Page resources win over application resources, and a key found in neither throws
            // KeyNotFoundException.
            if (Resources.TryGetValue(key, out object value)) return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value)) return value;
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }

        static string Translate(string key) {
            IMarkupExtension extension = new TranslateExtension { Key = key };
            // ProvideValue is called with no service provider.
            return (string)extension.ProvideValue(null);
        }
    }
}
