/*
 * Every view model offers a title, an icon, change notification, and a generic SetState taking an
 * action typed to a view-model class.
 */
using System;
using System.ComponentModel;

namespace GasDetectionTraining.Xfvvm
{
    public interface IViewModel : IHaveTitle, IHaveIcon, INotifyPropertyChanged
    {
        void SetState<T>(Action<T> action, bool throwExceptionWhenThisIsNull = false)
            where T : class, IViewModel;
    }
}
