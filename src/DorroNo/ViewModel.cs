/*
 * Property-change notification. PropertyChangedEventArgs carries a property name plus optional
 * positional arguments, and a plain string converts to it implicitly. INotifyPropertyChanged keeps
 * a delegate chain that subclasses fire through NotifyPropertyChanged. Subscribing and
 * unsubscribing swap the chain with lock-free compare-exchange loops.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

namespace DorroNo
{
    public class PropertyChangedEventArgs
        : EventArgs
    {
        public PropertyChangedEventArgs(string propertyName, params object[] args)
        {
            PropertyName = propertyName;
            Args = args;
        }

        public object[] Args { get; private set; }
        public string PropertyName { get; private set; }

        /// <summary>
        /// Lets a bare name such as "Score" be passed where event args are expected; Args is then
        /// an empty array.
        /// </summary>
        public static implicit operator PropertyChangedEventArgs(string propertyName)
        {
            return new PropertyChangedEventArgs(propertyName);
        }

        public T GetArg<T>(int index)
        {
            // An index past the end gives default(T); for example GetArg<int>(2) with two args
            // returns 0. The stored value must be of type T, or the cast throws.
            if (Args != null && index < Args.Length)
            {
                return (T)Args[index];
            }
            return default(T);
        }
    }

    public abstract class INotifyPropertyChanged
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EventHandler<PropertyChangedEventArgs> PropertyChangedDelegate;

        public event EventHandler<PropertyChangedEventArgs> PropertyChanged
        {
            add
            {
                // Compare-exchange loop: builds the combined delegate from a snapshot and installs
                // it only if the field still equals that snapshot, otherwise it retries with the
                // newer value. Delegates are immutable, so a lost race never corrupts the chain.
                EventHandler<PropertyChangedEventArgs> oldHandler, assumedHandler;
                oldHandler = PropertyChangedDelegate;
                do
                {
                    assumedHandler = oldHandler;
                    oldHandler = System.Threading.Interlocked.
                        CompareExchange<EventHandler<PropertyChangedEventArgs>>
                            (ref PropertyChangedDelegate, 
                                (EventHandler<PropertyChangedEventArgs>)Delegate.Combine(assumedHandler, value),
                                assumedHandler);
                } while (assumedHandler != oldHandler);
            }

            remove
            {
                // Same loop using Delegate.Remove; removing a handler that is not subscribed
                // leaves the chain unchanged.
                EventHandler<PropertyChangedEventArgs> oldHandler, assumedHandler;
                oldHandler = PropertyChangedDelegate;
                do
                {
                    assumedHandler = oldHandler;
                    oldHandler = System.Threading.Interlocked.
                        CompareExchange<EventHandler<PropertyChangedEventArgs>>
                            (ref PropertyChangedDelegate,
                                (EventHandler<PropertyChangedEventArgs>)Delegate.Remove(assumedHandler, value),
                                assumedHandler);
                } while (assumedHandler != oldHandler);
            }
        }

        protected void NotifyPropertyChanged(PropertyChangedEventArgs e)
        {
            // Handlers run synchronously on the caller's thread, in subscription order.
            if (PropertyChangedDelegate != null)
            {
                PropertyChangedDelegate(this, e);
            }
        }
    }
}
