using GaldaVel.Properties;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace GaldaVel.Collections
{
    /// <summary>
    /// A thread-safe first-in-first-out (FIFO) queue with a maximum length.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class FixedSizeQueue<T> : ConcurrentQueue<T>
    {
        /// <summary>
        /// Lazy-locking object for queue thread safety.
        /// </summary>
        private static readonly object _lock = new object();

        /// <summary>
        ///  Represents a size-limited thread-safe first-in-first-out (FIFO) collection.
        /// </summary>
        /// <param name="maxLength">The maximum size before the queue removes the oldest items.</param>
        public FixedSizeQueue(int maxLength)
        {
            SetMaxLength(maxLength);
        }

        /// <summary>
        /// Gets the max number of items in the queue.
        /// </summary>
        public int MaxLength { get; private set; }

        /// <summary>
        /// Adds an object to the end of the Queue. If the queue is larger than the MaxSize,
        /// items will be dequeued and discarded until the queue is smaller than or equal to the
        /// MaxSize.
        /// </summary>
        /// <param name="obj">The object to add to the end of the queue.</param>
        public new void Enqueue(T obj)
        {
            // The lock is static, so every FixedSizeQueue of the same T shares it. It covers only
            // Enqueue and Resize; direct TryDequeue calls run outside it.
            lock (_lock)
            {
                // Trimming to MaxLength - 1 before adding keeps Count at most MaxLength
                // afterwards. With MaxLength 3 and three items, one is dropped and then one is
                // added, leaving 3.
                ResizeToLimit(MaxLength - 1);
                base.Enqueue(obj);
            }
        }

        /// <summary>
        /// Resizes the queue to a new maximum size.
        /// </summary>
        /// <param name="maxLength">The new maximum size of the queue.</param>
        public void Resize(int maxLength)
        {
            // This early return happens outside the lock, so an unchanged size skips trimming
            // entirely.
            if (MaxLength == maxLength)
                return;

            lock (_lock)
            {
                // SetMaxLength throws before any item is discarded when the new size is below 1.
                SetMaxLength(maxLength);
                ResizeToLimit(maxLength);
            }
        }

        /// <summary>
        /// Dequeues items from the Queue until the Count is lower than or equal to the MaxSize.
        /// </summary>
        /// <param name="maxLength"></param>
        private void ResizeToLimit(int maxLength)
        {
            T t;
            // TryDequeue failing on an empty queue ends the loop, so it cannot spin when another
            // thread empties the queue.
            while (Count > maxLength && TryDequeue(out t))
            {
            }
        }

        /// <summary>
        /// Attempts to set the max length to the new value.
        /// </summary>
        /// <param name="maxLength">The intended value for <see cref="MaxLength" />.</param>
        private void SetMaxLength(int maxLength)
        {
            // A minimum of 1 keeps Enqueue's MaxLength - 1 trim target from going negative.
            if (maxLength < 1)
                throw new ArgumentOutOfRangeException(Resources.MaxLengthOutOfRange);
            MaxLength = maxLength;
        }
    }
}
