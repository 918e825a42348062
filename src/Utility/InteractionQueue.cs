/*
 * Keeps a list of interaction items that several threads can share, and every read and write takes
 * the same lock object. Items are added with an id, a type and a state. They are looked up by flag
 * masks, either the oldest match from the front or the newest match from the back, and removed by
 * id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BookStore.Enums;

namespace BookStore.Utility
{
    public sealed class InteractionQueue
    {
        /// <summary>
        /// Returns the oldest item whose Type and State each fall within the given masks, or null
        /// when none does. HasFlag is true when every bit of the item's value is set in the mask,
        /// so with the defaults any User or Auto item in Regular or Removing state matches.
        /// </summary>
        public InteractionItem GetFirstItem(InteractionType type = (InteractionType.User | InteractionType.Auto), InteractionState state = (InteractionState.Regular | InteractionState.Removing))
        {
            lock (_queueLocker)
            {
                return _queue.FirstOrDefault(i => type.HasFlag(i.Type) && state.HasFlag(i.State));
            }
        }

        public void Add(Guid id, InteractionType type, InteractionState state = InteractionState.Regular)
        {
            lock (_queueLocker)
            {
                _queue.Add(InteractionItem.GetItem(id, type, state));
            }
        }

        public void Remove(Guid id)
        {
            lock (_queueLocker)
            {
                // Only the first item with this id is looked up, and when no item matches, item is
                // null.
                InteractionItem item = _queue.FirstOrDefault(i => i.Id == id);

                _queue.Remove(InteractionItem.PutItem(item));
            }
        }

        public bool CheckLastId(Guid id, InteractionType type = (InteractionType.User | InteractionType.Auto))
        {
            lock (_queueLocker)
            {
                // Only the most recently added item of a matching type is compared, not every item
                // in the queue.
                // With no matching item the answer is false.
                return _queue.LastOrDefault(i => type.HasFlag(i.Type))?.Id == id;
            }
        }

        private readonly List<InteractionItem> _queue = new List<InteractionItem>();
        /// <summary>
        /// Guards _queue, because List&lt;T&gt; is not thread-safe; every member above takes this
        /// lock before it touches the list.
        /// </summary>
        private readonly object _queueLocker = new object();
    }
}
