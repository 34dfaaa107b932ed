// Stands in for Prism 5 (Microsoft.Practices.Prism.Interactivity.InteractionRequest): requests a view answers, e.g. with a popup.
using System;
using System.Windows;
using TriggerBase = System.Windows.Interactivity.TriggerBase;

namespace Microsoft.Practices.Prism.Interactivity.InteractionRequest
{
    public interface INotification
    {
        string Title { get; set; }

        object Content { get; set; }
    }

    public class Notification : INotification
    {
        public string Title { get; set; }

        public object Content { get; set; }
    }

    public class InteractionRequestedEventArgs : EventArgs
    {
        public InteractionRequestedEventArgs(INotification context, Action callback)
        {
            this.Context = context;
            this.Callback = callback;
        }

        public INotification Context { get; private set; }

        /// <summary>
        /// Gets the action the view calls when the interaction is finished.
        /// </summary>
        public Action Callback { get; private set; }
    }

    public interface IInteractionRequest
    {
        event EventHandler<InteractionRequestedEventArgs> Raised;
    }

    public class InteractionRequest<T> : IInteractionRequest where T : INotification
    {
        public event EventHandler<InteractionRequestedEventArgs> Raised;

        /// <summary>
        /// Raises <see cref="Raised"/> with the context; the view calls back with it when done.
        /// </summary>
        public void Raise(T context, Action<T> callback)
        {
            var handler = this.Raised;
            if (handler != null)
            {
                handler(this, new InteractionRequestedEventArgs(context, () => { if (callback != null) callback(context); }));
            }
        }
    }

    /// <summary>
    /// Invokes its actions, e.g. a popup, with the arguments of each Raised of the request it is
    /// bound to.
    /// </summary>
    public class InteractionRequestTrigger : TriggerBase
    {
        public static readonly DependencyProperty SourceObjectProperty = DependencyProperty.Register(
            "SourceObject", typeof(IInteractionRequest), typeof(InteractionRequestTrigger), new PropertyMetadata(null, OnSourceObjectChanged));

        public IInteractionRequest SourceObject
        {
            get { return (IInteractionRequest)this.GetValue(SourceObjectProperty); }
            set { this.SetValue(SourceObjectProperty, value); }
        }

        private static void OnSourceObjectChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var trigger = (InteractionRequestTrigger)d;
            if (e.OldValue != null)
            {
                ((IInteractionRequest)e.OldValue).Raised -= trigger.OnRaised;
            }

            if (e.NewValue != null)
            {
                ((IInteractionRequest)e.NewValue).Raised += trigger.OnRaised;
            }
        }

        private void OnRaised(object sender, InteractionRequestedEventArgs e)
        {
            this.InvokeActions(e);
        }
    }
}
