/*
 * Pairs a WPF Dispatcher with a callback that takes NotifyCollectionChangedEventArgs, so the
 * handler and its dispatcher can be stored and passed as one object.
 */
using System;
using System.Collections.Specialized;
using System.Windows.Threading;

namespace Server.DataStructure
{
    internal class CollectionChangedWrapperEventData
    {
        public Dispatcher Dispatcher { get; set; }
        public Action<NotifyCollectionChangedEventArgs> Action { get; set; }

        public CollectionChangedWrapperEventData(Dispatcher dispatcher, Action<NotifyCollectionChangedEventArgs> action)
        {
            Dispatcher = dispatcher;
            Action = action;
        }
    }
}
