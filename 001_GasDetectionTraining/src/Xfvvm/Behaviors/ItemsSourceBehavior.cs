/*
 * Fills a StackLayout with one view per ItemsSource item and keeps it in step through a
 * CollectionSynchronizer. The synchronizer is given the layout's Children, the items, ViewForItem
 * as the view factory and Device.BeginInvokeOnMainThread for dispatch. Each new ItemsSource
 * replaces the previous synchronizer, and each synchronization run is wrapped in
 * BatchBegin/BatchCommit and followed by a forced layout. Item views come from
 * ItemTemplateSelector, falling back to ItemTemplate. After Dispose, later ItemsSource changes are
 * ignored.
 */
using System;
using System.Collections;
using System.Linq;
using GasDetectionTraining.Controls;
using Xamarin.Forms;

namespace GasDetectionTraining.Xfvvm.Behaviors
{
    public class ItemsSourceBehavior : BehaviorBase<StackLayout>, IDisposable
    {
        public static readonly BindableProperty ItemTemplateSelectorProperty =
           BindableProperty.Create("ItemTemplateSelector", typeof(DataTemplateSelector), typeof(ItemsSourceBehavior));

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create("ItemTemplate", typeof(DataTemplate), typeof(ItemsSourceBehavior));

        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create("ItemsSource", typeof(IEnumerable), typeof(ItemsSourceBehavior), propertyChanged: OnItemsSourceChanged);

        bool _disposed;
        IDisposable _synchronizer;

        public DataTemplateSelector ItemTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(ItemTemplateSelectorProperty); }
            set { SetValue(ItemTemplateSelectorProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        private static void OnItemsSourceChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var itemsSourceBehavior = bindable as ItemsSourceBehavior;

            if (itemsSourceBehavior == null)
                throw new Exception("Invalid binding instance");

            if (itemsSourceBehavior._disposed)
                return;

            // The previous synchronizer is disposed whenever the source changes, including a
            // change to null; no new one is created for null.
            if (itemsSourceBehavior._synchronizer != null)
                itemsSourceBehavior._synchronizer.Dispose();

            if (newvalue == null)
                return;

            var coll = new CollectionSynchronizer<View, object>(
            itemsSourceBehavior.AssociatedObject.Children,
            ((IEnumerable)newvalue).Cast<object>(),
            itemsSourceBehavior.ViewForItem,
            null, //item added (optional)
            null, //item removed (optional)
            Device.BeginInvokeOnMainThread);

            // Batching holds back layout updates until a run ends; ForceLayout then lays the stack
            // out once.
            coll.SynchronizeBegin += () => itemsSourceBehavior.AssociatedObject.BatchBegin();
            coll.SynchronizeEnd += () =>
            {
                itemsSourceBehavior.AssociatedObject.BatchCommit();
                itemsSourceBehavior.AssociatedObject.ForceLayout();
            };
            itemsSourceBehavior._synchronizer = coll;
        }

        /// <summary>
        /// A selector that returns null falls back to ItemTemplate; with neither one set, the
        /// result is null.
        /// </summary>
        protected virtual DataTemplate GetTemplateFor(object item, BindableObject container)
        {
            if (ItemTemplateSelector == null)
            {
                return ItemTemplate;
            }
            else
            {
                return ItemTemplateSelector.SelectTemplate(item, container) ?? ItemTemplate;
            }
        }

        /// <summary>
        /// Factory called for each item. A missing template yields a red placeholder label instead
        /// of an exception, while a template whose content is neither View nor ViewCell throws. A
        /// ViewCell is unwrapped to its View before the item and view are passed to
        /// ViewBinder.Bind.
        /// </summary>
        protected virtual View ViewForItem(object item)
        {
            var template = GetTemplateFor(item, AssociatedObject);
            if (template == null)
            {
                return new Label { Text = "No ItemTemplate or ItemTemplateSelector defined.", BackgroundColor = Color.Red, TextColor = Color.White };
            }
            var content = template.CreateContent();

            if (!(content is View) && !(content is ViewCell))
            {
                throw new Exception(string.Format("Content has to be of type View or ViewCell. The content type '{0}' is not supported.", content.GetType()));
            }
            var view = content as View ?? ((ViewCell)content).View;

            ViewBinder.Bind(item, view, null);

            return view;
        }

        /// <summary>
        /// Sets _disposed so that later ItemsSource changes create no synchronizer; a second call
        /// only sets the flag again.
        /// </summary>
        public void Dispose()
        {
            if (_synchronizer != null)
            {
                _synchronizer.Dispose();
                _synchronizer = null;
            }
            _disposed = true;
        }
    }
}
