/*
 * Builds this view's whole visual tree in code: one AbsoluteLayout per device family (Pac, Xam,
 * and Xam 3500/8000), shared device images, zoom and warning overlays, and two acknowledge tap
 * targets. Each device layout's visibility comes from binding GasDeviceType through the
 * application's "EqualityConverter" with that layout's DeviceBaseType as the parameter. Alarm
 * images work the same way on MonitorAlarm. Positions come either from bound rectangles such as
 * DeviceBounds or from fixed ones. At the end, the named elements are registered in a name scope.
 */
using GasDetectionTraining.Business.Domain;
using GasDetectionTraining.Xfvvm.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace GasDetectionTraining.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OtherDevicesView : AbsoluteLayout
    {
        /// <summary>
        /// "EqualityConverter" must already be in the application resources, because the indexer
        /// lookup fails otherwise. Children are added in drawing order, so the overlays added after
        /// DeviceImages appear on top of the device images.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary
            {
                { "LayoutDebugBackground", new Color(0, 1, 0, 0) },
                { "LabelDebugBackground", Color.Transparent }
            };
            var layoutDebugBackground = (Color)Resources["LayoutDebugBackground"];
            var equalityConverter = (IValueConverter)Application.Current.Resources["EqualityConverter"];

            // Pac
            var pacLayout = CreateDeviceLayout(equalityConverter, DeviceBaseType.Pac);

            var gasLabel = new Label
            {
                FontSize = 37,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontFamily = GetDeviceFontFamily()
            };
            AbsoluteLayout.SetLayoutBounds(gasLabel, new Rectangle(267, 753, 128, 64));
            gasLabel.SetBinding(VisualElement.BackgroundColorProperty, "GasColor");
            gasLabel.SetBinding(Label.TextProperty, "GasName");
            pacLayout.Children.Add(gasLabel);

            var gasesStack = new StackLayout();
            AbsoluteLayout.SetLayoutBounds(gasesStack, new Rectangle(180, 384, 250, 150));
            BehaviorTwo = new ItemsSourceBehavior();
            BehaviorTwo.SetBinding(ItemsSourceBehavior.ItemsSourceProperty, "Gases");
            BehaviorTwo.SetValue(ItemsSourceBehavior.ItemTemplateProperty, new DataTemplate(CreateGasTemplate));
            gasesStack.Behaviors.Add(BehaviorTwo);
            pacLayout.Children.Add(gasesStack);

            AddLcdAlarmImages(pacLayout, equalityConverter);
            Children.Add(pacLayout);

            // Xam
            var xamLayout = CreateDeviceLayout(equalityConverter, DeviceBaseType.Xam);

            var separator = new BoxView { BackgroundColor = Color.Black };
            AbsoluteLayout.SetLayoutBounds(separator, new Rectangle(391, 550, 2, 342));
            xamLayout.Children.Add(separator);

            var xamGasesGrid = new Grid { Padding = new Thickness(5), BackgroundColor = layoutDebugBackground };
            AbsoluteLayout.SetLayoutBounds(xamGasesGrid, new Rectangle(218, 550, 173, 342));
            BehaviorOne = new ItemsSourceBehaviorGrid();
            BehaviorOne.SetBinding(ItemsSourceBehaviorGrid.ItemsSourceProperty, "Gases");
            BehaviorOne.SetValue(ItemsSourceBehaviorGrid.ItemTemplateProperty, new DataTemplate(CreateXamGasTemplate));
            xamGasesGrid.Behaviors.Add(BehaviorOne);
            xamLayout.Children.Add(xamGasesGrid);

            AddLcdAlarmImages(xamLayout, equalityConverter);
            Children.Add(xamLayout);

            // Xam 3500 and 8000
            UxXam3500and8000 = CreateDeviceLayout(equalityConverter, DeviceBaseType.Xam8000and3500);

            UxGrayBackground = new BoxView();
            UxGrayBackground.SetBinding(AbsoluteLayout.LayoutBoundsProperty, "DeviceBounds");
            UxGrayBackground.SetBinding(VisualElement.BackgroundColorProperty, "UxBackgroundColor");
            UxGrayBackground.IsVisible = false;
            UxXam3500and8000.Children.Add(UxGrayBackground);

            UxContainerXam3500and8000 = new Grid { Padding = new Thickness(5), BackgroundColor = layoutDebugBackground };
            AbsoluteLayout.SetLayoutBounds(UxContainerXam3500and8000, new Rectangle(230, 605, 173, 210));
            BehaviorThree = new ItemsSourceBehaviorGrid();
            BehaviorThree.SetBinding(ItemsSourceBehaviorGrid.ItemsSourceProperty, "Gases");
            BehaviorThree.SetValue(ItemsSourceBehaviorGrid.ItemTemplateProperty, new DataTemplate(CreateXam3500and8000GasTemplate));
            UxContainerXam3500and8000.Behaviors.Add(BehaviorThree);
            UxXam3500and8000.Children.Add(UxContainerXam3500and8000);

            var displayAlarmGrid = new Grid { Padding = new Thickness(5), BackgroundColor = Color.Yellow };
            AbsoluteLayout.SetLayoutBounds(displayAlarmGrid, new Rectangle(230, 607, 173, 208));
            displayAlarmGrid.SetBinding(VisualElement.IsVisibleProperty, "ShowDisplayAlarm");

            var displayFailureImage = CreateAlarmImage(equalityConverter, GasMonitorAlarm.Error, "device_lcd_fl_failure");
            displayFailureImage.Aspect = Aspect.Fill;
            displayFailureImage.HeightRequest = 60;
            displayFailureImage.WidthRequest = 60;
            displayFailureImage.HorizontalOptions = LayoutOptions.Center;
            displayFailureImage.VerticalOptions = LayoutOptions.Center;
            displayAlarmGrid.Children.Add(displayFailureImage);

            var displayBatteryErrorImage = CreateAlarmImage(equalityConverter, GasMonitorAlarm.Battery, "device_lcd_battery_error.png");
            displayBatteryErrorImage.Aspect = Aspect.AspectFit;
            displayBatteryErrorImage.HeightRequest = 60;
            displayBatteryErrorImage.WidthRequest = 80;
            displayBatteryErrorImage.HorizontalOptions = LayoutOptions.Center;
            displayBatteryErrorImage.VerticalOptions = LayoutOptions.Center;
            displayAlarmGrid.Children.Add(displayBatteryErrorImage);

            UxXam3500and8000.Children.Add(displayAlarmGrid);

            var hintSignalImage = CreateAlarmImage(equalityConverter, GasMonitorAlarm.Warning, "device_lcd_fl_hint");
            AbsoluteLayout.SetLayoutBounds(hintSignalImage, new Rectangle(305, 585, 23, 23));
            UxXam3500and8000.Children.Add(hintSignalImage);

            var failureSignalImage = CreateAlarmImage(equalityConverter, GasMonitorAlarm.Error, "device_lcd_fl_failure");
            AbsoluteLayout.SetLayoutBounds(failureSignalImage, new Rectangle(305, 585, 20, 20));
            UxXam3500and8000.Children.Add(failureSignalImage);

            var batterySignalImage = CreateAlarmImage(equalityConverter, GasMonitorAlarm.Battery, "device_lcd_fl_failure");
            AbsoluteLayout.SetLayoutBounds(batterySignalImage, new Rectangle(305, 585, 20, 20));
            UxXam3500and8000.Children.Add(batterySignalImage);

            UxContainerXam3500and8000Battery = new Image { Source = "device_lcd_fl_battery_100" };
            AbsoluteLayout.SetLayoutBounds(UxContainerXam3500and8000Battery, new Rectangle(365, 585, 33, 23));
            UxContainerXam3500and8000Battery.SetBinding(VisualElement.IsVisibleProperty, "IsBattery100PercentIconVisible");
            UxXam3500and8000.Children.Add(UxContainerXam3500and8000Battery);

            Children.Add(UxXam3500and8000);

            // Device images
            DeviceImages = new AbsoluteLayout();
            DeviceImages.SetBinding(AbsoluteLayout.LayoutBoundsProperty, "DeviceBounds");
            AbsoluteLayout.SetLayoutFlags(DeviceImages, AbsoluteLayoutFlags.All);

            var normalImage = new Image();
            normalImage.SetBinding(AbsoluteLayout.LayoutBoundsProperty, "DeviceBounds");
            AbsoluteLayout.SetLayoutFlags(normalImage, AbsoluteLayoutFlags.PositionProportional);
            normalImage.IsVisible = true;
            normalImage.SetBinding(Image.SourceProperty, "NormalImage");
            DeviceImages.Children.Add(normalImage);

            DeviceImages.Children.Add(CreateDeviceImage("IsAlarmImageVisible", "AlarmImage"));
            DeviceImages.Children.Add(CreateDeviceImage("IsAliveImageVisible", "AliveImage"));

            UxWarningImageContainer = CreateOverlayLayout();
            UxWarningImageContainer.SetBinding(VisualElement.IsVisibleProperty, CreateDeviceTypeBinding(equalityConverter, DeviceBaseType.Xam8000and3500));
            UxWarningImageContainer.Children.Add(CreateDeviceImage("IsWarningImageVisible", "WarningImage"));
            DeviceImages.Children.Add(UxWarningImageContainer);

            Children.Add(DeviceImages);

            // Zoomed alarm
            UxZoomAlarmImageContainer = CreateOverlayLayout();
            UxZoomAlarm = new Image();
            UxZoomAlarm.SetBinding(AbsoluteLayout.LayoutBoundsProperty, "DeviceBounds");
            AbsoluteLayout.SetLayoutFlags(UxZoomAlarm, AbsoluteLayoutFlags.All);
            UxZoomAlarm.Aspect = Aspect.Fill;
            UxZoomAlarm.SetBinding(VisualElement.IsVisibleProperty, "IsAlarmImageVisible");
            UxZoomAlarmImageContainer.Children.Add(UxZoomAlarm);
            Children.Add(UxZoomAlarmImageContainer);

            // Warning signal
            UxWarningSignalImageContainer = CreateOverlayLayout();
            UxWarningSignalImageContainer.SetBinding(VisualElement.IsVisibleProperty, CreateDeviceTypeBinding(equalityConverter, DeviceBaseType.Xam8000and3500));
            UxWarning = new Image();
            UxWarning.SetBinding(AbsoluteLayout.LayoutBoundsProperty, "DeviceBounds");
            AbsoluteLayout.SetLayoutFlags(UxWarning, AbsoluteLayoutFlags.All);
            UxWarning.Aspect = Aspect.Fill;
            UxWarning.SetBinding(VisualElement.IsVisibleProperty, "IsWarningImageVisible");
            UxWarningSignalImageContainer.Children.Add(UxWarning);
            Children.Add(UxWarningSignalImageContainer);

            // Acknowledge in zoom mode
            var zoomAcknowledgeImage = new Image();
            AbsoluteLayout.SetLayoutBounds(zoomAcknowledgeImage, new Rectangle(0.5, 0.775, 35, 35));
            AbsoluteLayout.SetLayoutFlags(zoomAcknowledgeImage, AbsoluteLayoutFlags.PositionProportional);
            zoomAcknowledgeImage.SetBinding(VisualElement.IsVisibleProperty, "IsZoomMode");
            zoomAcknowledgeImage.SetBinding(Image.SourceProperty, "AcknowledgeImageXam3500_8000");
            zoomAcknowledgeImage.GestureRecognizers.Add(CreateAcknowledgeTap());
            Children.Add(zoomAcknowledgeImage);

            // Acknowledge button area
            var acknowledgeImage = new Image();
            AbsoluteLayout.SetLayoutBounds(acknowledgeImage, new Rectangle(0.495, 0.815, 58, 58));
            AbsoluteLayout.SetLayoutFlags(acknowledgeImage, AbsoluteLayoutFlags.PositionProportional);
            acknowledgeImage.SetBinding(VisualElement.IsVisibleProperty, CreateDeviceTypeBinding(equalityConverter, DeviceBaseType.Xam8000and3500));
            acknowledgeImage.GestureRecognizers.Add(CreateAcknowledgeTap());
            Children.Add(acknowledgeImage);

            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            RegisterName(nameScope, "BehaviorTwo", BehaviorTwo);
            RegisterName(nameScope, "BehaviorOne", BehaviorOne);
            RegisterName(nameScope, "UxXam3500and8000", UxXam3500and8000);
            RegisterName(nameScope, "UxGrayBackground", UxGrayBackground);
            RegisterName(nameScope, "UxContainerXam3500and8000", UxContainerXam3500and8000);
            RegisterName(nameScope, "BehaviorThree", BehaviorThree);
            RegisterName(nameScope, "UxContainerXam3500and8000Battery", UxContainerXam3500and8000Battery);
            RegisterName(nameScope, "DeviceImages", DeviceImages);
            RegisterName(nameScope, "UxWarningImageContainer", UxWarningImageContainer);
            RegisterName(nameScope, "UxZoomAlarmImageContainer", UxZoomAlarmImageContainer);
            RegisterName(nameScope, "UxZoomAlarm", UxZoomAlarm);
            RegisterName(nameScope, "UxWarningSignalImageContainer", UxWarningSignalImageContainer);
            RegisterName(nameScope, "UxWarning", UxWarning);
        }

        /// <summary>
        /// On Android the font is given as an asset path and on iOS as a font name. On any other
        /// platform it returns null, which leaves the label on the default font.
        /// </summary>
        private static string GetDeviceFontFamily()
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                return "Fonts/galrodor_sans_tab_bold.ttf";
            }
            if (Device.RuntimePlatform == Device.iOS)
            {
                return "GalrodorSanTabBol";
            }
            return null;
        }

        private static Binding CreateDeviceTypeBinding(IValueConverter equalityConverter, DeviceBaseType deviceType)
        {
            // The converter gets GasDeviceType as its value and deviceType as its parameter, and
            // its result becomes whatever property this binding is attached to.
            return new Binding("GasDeviceType", converter: equalityConverter, converterParameter: deviceType);
        }

        private static AbsoluteLayout CreateDeviceLayout(IValueConverter equalityConverter, DeviceBaseType deviceType)
        {
            var layout = new AbsoluteLayout();
            layout.SetBinding(AbsoluteLayout.LayoutBoundsProperty, "DeviceBounds");
            // With PositionProportional, the X and Y of DeviceBounds are fractions of the parent
            // while width and height stay absolute. For example, an X of 0.5 centres the layout
            // horizontally.
            AbsoluteLayout.SetLayoutFlags(layout, AbsoluteLayoutFlags.PositionProportional);
            layout.SetBinding(VisualElement.IsVisibleProperty, CreateDeviceTypeBinding(equalityConverter, deviceType));
            return layout;
        }

        private static AbsoluteLayout CreateOverlayLayout()
        {
            var layout = new AbsoluteLayout();
            // The (0, 0, 1, 1) bounds with the All flag make the overlay fill its whole parent.
            AbsoluteLayout.SetLayoutBounds(layout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(layout, AbsoluteLayoutFlags.All);
            return layout;
        }

        private static Image CreateAlarmImage(IValueConverter equalityConverter, GasMonitorAlarm alarm, string source)
        {
            var image = new Image();
            // The image is visible according to the converter comparing MonitorAlarm with this
            // alarm value.
            image.SetBinding(VisualElement.IsVisibleProperty, new Binding("MonitorAlarm", converter: equalityConverter, converterParameter: alarm));
            image.Source = source;
            return image;
        }

        private static void AddLcdAlarmImages(AbsoluteLayout layout, IValueConverter equalityConverter)
        {
            var hintImage = CreateAlarmImage(equalityConverter, GasMonitorAlarm.Warning, "device_lcd_hint");
            hintImage.SetBinding(AbsoluteLayout.LayoutBoundsProperty, "DeviceWarningBounds");
            layout.Children.Add(hintImage);

            var failureImage = CreateAlarmImage(equalityConverter, GasMonitorAlarm.Error, "device_lcd_failure");
            failureImage.SetBinding(AbsoluteLayout.LayoutBoundsProperty, "DeviceErrorBounds");
            layout.Children.Add(failureImage);

            var batteryImage = CreateAlarmImage(equalityConverter, GasMonitorAlarm.Battery, "device_lcd_battery");
            batteryImage.SetBinding(AbsoluteLayout.LayoutBoundsProperty, "DeviceBatteryBounds");
            layout.Children.Add(batteryImage);

            // This image shares DeviceBatteryBounds with the battery alarm image, so the two are
            // drawn at the same spot.
            var batteryFullImage = new Image();
            batteryFullImage.SetBinding(AbsoluteLayout.LayoutBoundsProperty, "DeviceBatteryBounds");
            batteryFullImage.SetBinding(VisualElement.IsVisibleProperty, "IsBattery100PercentIconVisible");
            batteryFullImage.Source = "device_lcd_Battery_100";
            layout.Children.Add(batteryFullImage);
        }

        private static Image CreateDeviceImage(string isVisiblePath, string sourcePath)
        {
            var image = new Image();
            image.SetBinding(AbsoluteLayout.LayoutBoundsProperty, "DeviceBounds");
            AbsoluteLayout.SetLayoutFlags(image, AbsoluteLayoutFlags.PositionProportional);
            image.SetBinding(VisualElement.IsVisibleProperty, isVisiblePath);
            image.SetBinding(Image.SourceProperty, sourcePath);
            return image;
        }

        /// <summary>
        /// Each call returns a new recognizer, so each of the two acknowledge images gets its own,
        /// and both are bound to the same command.
        /// </summary>
        private static TapGestureRecognizer CreateAcknowledgeTap()
        {
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, "AcknowledgeAlarmXam3500_8000");
            return tap;
        }

        private static void RegisterName(INameScope nameScope, string name, object target)
        {
            nameScope.RegisterName(name, target);
            // A StyleId that is already set is kept. Targets that are not Elements only get the
            // name-scope entry.
            if (target is Element element && element.StyleId == null)
            {
                element.StyleId = name;
            }
        }
    }
}
