// Stands in for System.Windows.Interactivity (Blend SDK): the base of actions a trigger invokes on an element.
namespace System.Windows.Interactivity
{
    /// <summary>
    /// An action attached to an element and invoked by a trigger.
    /// </summary>
    public abstract class TriggerAction : DependencyObject
    {
        protected DependencyObject AssociatedObject { get; private set; }

        /// <summary>
        /// Attaches the action to the element it acts on.
        /// </summary>
        public void Attach(DependencyObject dependencyObject)
        {
            this.AssociatedObject = dependencyObject;
        }

        protected abstract void Invoke(object parameter);

        /// <summary>
        /// Lets the trigger that holds the action invoke it.
        /// </summary>
        internal void CallInvoke(object parameter)
        {
            this.Invoke(parameter);
        }
    }

    /// <summary>
    /// An action attached to an element of type <typeparamref name="T"/>.
    /// </summary>
    public abstract class TriggerAction<T> : TriggerAction where T : DependencyObject
    {
        protected new T AssociatedObject
        {
            get { return (T)base.AssociatedObject; }
        }
    }
}
