namespace Melradex.Software.Cad.ComponentManager.Ui
{
    /// <summary>
    /// Event data carrying one object, e.g. the component a dialog returns.
    /// </summary>
    public class EventArgs<T> : System.EventArgs
    {
        /// <summary>
        /// Creates the event data for <paramref name="obj"/>.
        /// </summary>
        public EventArgs(T obj)
        {
            Object = obj;
        }

        /// <summary>
        /// The object carried.
        /// </summary>
        public T Object { get; private set; }
    }
}
