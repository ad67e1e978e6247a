/*
 * Adds a generic EventArgs that carries one value, plus two helpers that raise an event only when
 * it has handlers. Invoke wraps a raw value in EventArgs<T>. TryInvoke passes ready-made args and
 * returns whether any handler was called.
 */
namespace RendaRen
{
    using System;

    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T value)
        {
            this.Value = value;
        }

        public T Value { get; private set; }
    }

    public static class EventExtensions
    {
        public static void Invoke<T>(this EventHandler<EventArgs<T>> handler, object sender, T value)
        {
            if (handler != null)
            {
                handler(sender, new EventArgs<T>(value));
            }
        }

        public static bool TryInvoke<T>(this EventHandler<T> handler, object sender, T args) where T : EventArgs
        {
            var tmp = handler;
            if (tmp == null)
            {
                return false;
            }

            tmp(sender, args);
            return true;
        }
    }
}
