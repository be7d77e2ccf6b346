/*
 * Base for behaviors that need the element they are attached to. It keeps that element in
 * AssociatedObject and copies the element's BindingContext onto the behavior whenever it changes,
 * so the behavior's own bindable properties bind against the same context. Detaching undoes both.
 */
using Xamarin.Forms;

namespace GasDetectionTraining.Xfvvm.Behaviors
{
    public class BehaviorBase<T> : Behavior<T> where T : BindableObject
    {
        protected T AssociatedObject { get; private set; }

        protected override void OnAttachedTo(BindableObject bindable)
        {
            bindable.BindingContextChanged += ParentBindingContextChanged;
            AssociatedObject = bindable as T;
            base.OnAttachedTo(bindable);
        }

        protected override void OnDetachingFrom(BindableObject bindable)
        {
            base.OnDetachingFrom(bindable);

            bindable.BindingContextChanged -= ParentBindingContextChanged;
            this.BindingContext = null;
            AssociatedObject = null;
        }

        private void ParentBindingContextChanged(object sender, System.EventArgs e)
        {
            this.BindingContext = ((BindableObject)sender).BindingContext;
        }
    }
}
