// Stands in for System.Windows.Interactivity (Blend SDK): triggers attached to an element, which invoke their actions.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Markup;

namespace System.Windows.Interactivity
{
    /// <summary>
    /// Holds the triggers of an element (<c>Interaction.Triggers</c> in XAML).
    /// </summary>
    public static class Interaction
    {
        // Registered under another name, so that XAML adds to the collection GetTriggers creates.
        private static readonly DependencyProperty TriggersProperty =
            DependencyProperty.RegisterAttached("ShadowTriggers", typeof(FreezableCollection<TriggerBase>), typeof(Interaction));

        /// <summary>
        /// Gives the triggers of the element; each trigger added is attached to the element.
        /// </summary>
        public static FreezableCollection<TriggerBase> GetTriggers(DependencyObject obj)
        {
            var triggers = (FreezableCollection<TriggerBase>)obj.GetValue(TriggersProperty);
            if (triggers == null)
            {
                triggers = new FreezableCollection<TriggerBase>();
                ((INotifyCollectionChanged)triggers).CollectionChanged += (sender, e) =>
                {
                    foreach (TriggerBase trigger in e.NewItems ?? new TriggerBase[0])
                    {
                        trigger.Attach(obj);
                    }
                };
                obj.SetValue(TriggersProperty, triggers);
            }

            return triggers;
        }
    }

    /// <summary>
    /// Invokes its actions on the element it is attached to. As a freezable held by the element it
    /// binds against the element's data context.
    /// </summary>
    [ContentProperty("Actions")]
    public abstract class TriggerBase : Freezable
    {
        private readonly Collection<TriggerAction> actions = new Collection<TriggerAction>();

        public Collection<TriggerAction> Actions
        {
            get { return this.actions; }
        }

        internal void Attach(DependencyObject associatedObject)
        {
            foreach (var action in this.actions)
            {
                action.Attach(associatedObject);
            }
        }

        protected void InvokeActions(object parameter)
        {
            foreach (var action in this.actions)
            {
                action.CallInvoke(parameter);
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(this.GetType());
        }
    }
}
