/*
 * Mirrors a source ObservableCollection into ConvertedCollection, converting each item with the
 * given function. The constructor converts the current items, then replays each later change event
 * on the mirror at the same index, so both collections keep the same order and count. Only
 * single-item additions and replacements are converted, and Reset clears the mirror.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Elnevik.UI.GlobalFilter
{
    public class ObservableWrapper<T, F>
    {
        private readonly ObservableCollection<T> collection;
        public readonly ObservableCollection<F> ConvertedCollection;
        private readonly Func<T, F> conversion;

        public ObservableWrapper(ObservableCollection<T> collection, Func<T, F> conversion)
        {
            this.collection = collection;
            this.conversion = conversion;
            this.ConvertedCollection = new ObservableCollection<F>();
            foreach (var t in collection)
            {
                this.ConvertedCollection.Add(conversion(t));
            }
            // Subscribes only after the initial copy, so the mirror starts in step with the
            // source.
            this.collection.CollectionChanged += (s, e) => this.CollectionChanged(e);
        }

        private void CollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            F getFirstNewItem()
            {
                // Events that carry several new items throw here instead of being converted.
                if (e.NewItems.Count == 1)
                {
                    return conversion((T)e.NewItems[0]);
                }
                else
                {
                    throw new Exception("Change only for Singleton implemented.");
                }
            }

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Index-based updates depend on the mirror having the same order as the
                    // source.
                    ConvertedCollection.Insert(e.NewStartingIndex, getFirstNewItem());
                    break;
                case NotifyCollectionChangedAction.Remove:
                    ConvertedCollection.RemoveAt(e.OldStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    ConvertedCollection[e.OldStartingIndex] = getFirstNewItem();
                    break;
                case NotifyCollectionChangedAction.Move:
                    ConvertedCollection.Move(e.OldStartingIndex, e.NewStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    ConvertedCollection.Clear();
                    break;
            }
        }
    }
}
