/*
 * Wraps a single typed payload in an EventArgs so events can carry any data.
 */
using System;

namespace EldeLio.Events
{
    public class GenericEventArgs<T> : EventArgs
    {
        public T EventData { get; private set; }

        public GenericEventArgs(T eventData)
        {
            EventData = eventData;
        }
    }
}
