using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Threading;

namespace Server.DataStructure
{
    /// <summary>
    /// Wraps an ObservableCollection that another thread changes: each subscriber to
    /// CollectionChanged is called on the Dispatcher of the thread it subscribed from.
    /// </summary>
    public class NotifyCollectionChangedWrapper<T> : IEnumerable<T>, INotifyCollectionChanged
    {
        private readonly ObservableCollection<T> _Collection;
        private readonly Dictionary<NotifyCollectionChangedEventHandler, CollectionChangedWrapperEventData> _Subscribers = new Dictionary<NotifyCollectionChangedEventHandler, CollectionChangedWrapperEventData>();

        public NotifyCollectionChangedWrapper(ObservableCollection<T> collection)
        {
            _Collection = collection;
            _Collection.CollectionChanged += new NotifyCollectionChangedEventHandler(Collection_CollectionChanged);
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add
            {
                lock (_Subscribers)
                {
                    _Subscribers[value] = Subscribe(value);
                }
            }
            remove
            {
                lock (_Subscribers)
                {
                    _Subscribers.Remove(value);
                }
            }
        }

        public T this[int index]
        {
            get { return _Collection[index]; }
        }

        public void Add(T item)
        {
            _Collection.Add(item);
        }

        public bool Remove(T item)
        {
            return _Collection.Remove(item);
        }

        public void Clear()
        {
            _Collection.Clear();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _Collection.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void Collection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            List<CollectionChangedWrapperEventData> subscribers;
            lock (_Subscribers)
            {
                subscribers = new List<CollectionChangedWrapperEventData>(_Subscribers.Values);
            }
            foreach (CollectionChangedWrapperEventData data in subscribers)
            {
                Notify(data, e);
            }
        }

        /// <summary>
        /// Keeps the handler with the Dispatcher of the subscribing thread.
        /// </summary>
        private CollectionChangedWrapperEventData Subscribe(NotifyCollectionChangedEventHandler handler)
        {
            return new CollectionChangedWrapperEventData(Dispatcher.CurrentDispatcher, args => handler(this, args));
        }

        /// <summary>
        /// Calls the subscriber on its own Dispatcher and waits for it, so that the collection does
        /// not change again while the subscriber reads it.
        /// </summary>
        private static void Notify(CollectionChangedWrapperEventData data, NotifyCollectionChangedEventArgs e)
        {
            data.Dispatcher.Invoke(data.Action, e);
        }
    }
}
