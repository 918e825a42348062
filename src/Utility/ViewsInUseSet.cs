using System.Linq;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Collections.Specialized;

namespace BookStore.Utility
{
    /// <summary>
    /// Set of all the views currently being used
    /// </summary>
    public sealed class ViewsInUseSet
    {
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Maps each view to how many times it has been added. A view stays in the set until it has
        /// been removed as many times.
        /// </summary>
        private readonly Dictionary<View, int> _viewsSet = new Dictionary<View, int>();

        /// <summary>
        /// Lists each view once, whatever its count, as a new list on every read.
        /// </summary>
        public IReadOnlyList<View> Views => _viewsSet.Keys?.ToList();

        public void AddRange(IEnumerable<View> views)
        {
            // Use dictionary not because we need keys, because it has an 
            // indexer for the key that allows us to easily get a count of
            // the number of times a particular view is being used
            foreach (var view in views.Where(x => x != null))
                Add(view);

            // The event carries the sequence as passed in, nulls included, and fires even if the
            // sequence is empty.
            CollectionChanged?.Invoke(
                this, 
                new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Add, 
                    views));
        }

        public void RemoveRange(IEnumerable<View> views)
        {
            // Null views and views not in the set are ignored, so counts never go below one.
            foreach (var view in views)
                Remove(view);

            CollectionChanged?.Invoke(
                this, 
                new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Remove, 
                    views));
        }

        public bool Contains(View view) => view != null && _viewsSet.ContainsKey(view);

        private void Add(View view) => _viewsSet[view] = Contains(view) ? _viewsSet[view] + 1 : 1;

        private void Remove(View view)
        {
            if (!Contains(view))
                return;

            var currentCount = _viewsSet[view];

            var newCount = currentCount - 1;

            // Example: a count of 2 drops to 1 and the view stays. A count of 1 removes the entry.
            if (newCount > 0)
            {
                _viewsSet[view] = newCount;
                return;
            }

            _viewsSet.Remove(view);
        }
    }
}
