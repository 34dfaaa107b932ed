using Microsoft.Practices.Prism.PubSubEvents;


namespace Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.MockUps
{
    /// <summary>
    /// Supplies an EventAggregator during Design Mode that does
    /// absolutely nothing.
    /// </summary>
    /// <remarks>
    /// This EventAggregator implementation will return an empty 
    /// non-null object when the <see cref="GetEvent{TEventType}"/>
    /// method is called during Design Mode of WPF/Silverlight based
    /// applications.
    /// </remarks>
    public class EventAggregator : IEventAggregator
    {
        /// <summary>
        /// Every call returns a new event that is not shared, so a subscriber never receives
        /// anything published through a separate GetEvent call.
        /// </summary>
        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            return new TEventType();
        }
    }
}
