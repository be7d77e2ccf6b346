/*
 * Builds, in code, the layout for one live gas reading row: a grid 60 units high with three equal
 * columns, holding the gas name and unit on the left and the current value across the other two
 * columns. Styles and converters are fetched by key through FindResource, which looks in the
 * resources of the parentValues entries first and then in the application resources. Every label
 * binds to a property of the row's binding context. Tapping the value area runs that context's
 * ChangeActualValue command.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GasDetectionTraining.Xfvvm;

namespace GasDetectionTraining.Views
{
    
    public partial class GasMonitorTrainerView : ContentPage, IDisposable
    {
        private sealed partial class LiveGasRowTemplate
        {
            internal object LoadDataTemplate ( )

            {
                // The three star columns share the width equally, and valueStack spans two of
                // them. In a row 300 wide, the name cell gets about 100 and the value cell about
                // 200, less the 1-unit spacing.
                var grid = new Grid ( ) { ColumnSpacing = 1 };
                grid.ColumnDefinitions.Add ( new ColumnDefinition ( ) { Width = new GridLength ( 1 , GridUnitType.Star ) } );
                grid.ColumnDefinitions.Add ( new ColumnDefinition ( ) { Width = new GridLength ( 1 , GridUnitType.Star ) } );
                grid.ColumnDefinitions.Add ( new ColumnDefinition ( ) { Width = new GridLength ( 1 , GridUnitType.Star ) } );
                grid.RowDefinitions.Add ( new RowDefinition ( ) { Height = new GridLength ( 60 ) } );

                var gasStack = new StackLayout ( )
                {
                    Style = ( Style ) FindResource ( "CellLightStyle" ) ,
                };
                Grid.SetColumn ( gasStack , 0 );

                var gasNameLabel = new Label ( )
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand ,
                };
                gasNameLabel.SetBinding ( Label.TextProperty , new Binding ( "GasName" ) );
                gasStack.Children.Add ( gasNameLabel );

                var unitLabel = new Label ( )
                {
                    Style = ( Style ) FindResource ( "LabelSubStyle" ) ,
                    VerticalOptions = LayoutOptions.CenterAndExpand ,
                };
                // Unit is shown through the EnumConverter resource rather than as its raw value.
                unitLabel.SetBinding ( Label.TextProperty , new Binding ( "Unit" , converter: ( IValueConverter ) FindResource ( "EnumConverter" ) ) );
                gasStack.Children.Add ( unitLabel );

                grid.Children.Add ( gasStack );

                var valueStack = new StackLayout ( )
                {
                    Style = ( Style ) FindResource ( "CellDarkStyle" ) ,
                };
                Grid.SetColumn ( valueStack , 1 );
                Grid.SetColumnSpan ( valueStack , 2 );
                // ActualAlarm drives this background and, through two more converters below, both
                // text colours, so a change in alarm state recolours the whole value cell.
                valueStack.SetBinding ( VisualElement.BackgroundColorProperty , new Binding ( "ActualAlarm" , converter: ( IValueConverter ) FindResource ( "AlarmBackgroundColorConverter" ) ) );

                var tapGesture = new TapGestureRecognizer ( );
                tapGesture.SetBinding ( TapGestureRecognizer.CommandProperty , new Binding ( "ChangeActualValue" ) );
                // The "." path binds the parameter to the binding context itself, so the command
                // receives the tapped row's item.
                tapGesture.SetBinding ( TapGestureRecognizer.CommandParameterProperty , new Binding ( "." ) );
                valueStack.GestureRecognizers.Add ( tapGesture );

                var actualValueLabel = new Label ( )
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand ,
                };
                actualValueLabel.SetBinding ( Label.TextProperty , new Binding ( "ActualFormattedValue" ) );
                actualValueLabel.SetBinding ( Label.TextColorProperty , new Binding ( "ActualAlarm" , converter: ( IValueConverter ) FindResource ( "AlarmTextColorConverter" ) ) );
                valueStack.Children.Add ( actualValueLabel );

                var valueDetailsLabel = new Label ( )
                {
                    Font = Font.SystemFontOfSize ( NamedSize.Micro ) ,
                    VerticalOptions = LayoutOptions.CenterAndExpand ,
                };
                valueDetailsLabel.SetBinding ( Label.TextProperty , new Binding ( "ActualValueDetails" ) );
                valueDetailsLabel.SetBinding ( Label.TextColorProperty , new Binding ( "ActualAlarm" , converter: ( IValueConverter ) FindResource ( "AlarmUnitTextColorConverter" ) ) );
                valueStack.Children.Add ( valueDetailsLabel );

                grid.Children.Add ( valueStack );

                // No BindingContext is set here, so every binding above resolves against whatever
                // context the returned grid later receives.
                return grid;
            }

            /// <summary>
            /// The first match wins. A key defined on an earlier parentValues entry shadows later
            /// entries and the application-level resource. A null parentValues goes straight to the
            /// application resources.
            /// </summary>
            private object FindResource ( string key )
            {
                if ( parentValues != null )
                {
                    foreach ( var value in parentValues )
                    {
                        // Entries that are not VisualElements, or that have no Resources
                        // dictionary, are skipped.
                        if ( value is VisualElement element && element.Resources != null && element.Resources.TryGetValue ( key , out var resource ) )
                            return resource;
                    }
                }

                if ( Application.Current?.Resources != null && Application.Current.Resources.TryGetValue ( key , out var appResource ) )
                    return appResource;

                // A key found nowhere throws instead of returning null. Because LoadDataTemplate
                // calls this while building the row, a missing style or converter fails at that
                // point.
                throw new KeyNotFoundException ( $"StaticResource not found for key {key}" );
            }
        }
    }
}
