/*
 * Wraps a single value of any type in EventArgs so an event can pass it to handlers unchanged.
 */
using System;

namespace RenbeRia.Silverlight.Play.Common.TVChannels.View
{
    public class CustomEventArgs<T> : EventArgs
    {
        private readonly T m_value;

        public CustomEventArgs(T value)
        {
            m_value = value;
        }

        public T Value
        {
            get { return m_value; }
        }
    }
}
