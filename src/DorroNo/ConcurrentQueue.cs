/*
 * Wraps a Queue<T> so that each member takes the lock on the queue instance itself before touching
 * the inner queue. Callers who also lock on the instance share that same lock. Dequeue and Peek
 * keep Queue<T>'s behaviour and throw InvalidOperationException when the queue is empty. A Count
 * check followed by a Dequeue takes the lock twice, so another thread can empty the queue in
 * between. Code that must check and then take an item has to hold lock on the instance around both
 * calls.
 */
using System.Collections.Generic;

namespace DorroNo
{
    public class ConcurrentQueue<T>
    {
        private Queue<T> m_queue;

        public ConcurrentQueue()
        {
            m_queue = new Queue<T>();
        }

        public ConcurrentQueue(int count)
        {
            m_queue = new Queue<T>(count);
        }

        public ConcurrentQueue(IEnumerable<T> collection)
        {
            m_queue = new Queue<T>(collection);
        }

        public int Count
        {
            get
            {
                lock (this)
                {
                    return m_queue.Count;
                }
            }
        }

        public void Clear()
        {
            lock (this)
            {
                m_queue.Clear();
            }
        }

        public bool Contains(T item)
        {
            lock (this)
            {
                return m_queue.Contains(item);
            }
        }

        public void CopyTo(T[] array, int idx)
        {
            lock (this)
            {
                m_queue.CopyTo(array, idx);
            }
        }

        public T Dequeue()
        {
            lock (this)
            {
                return m_queue.Dequeue();
            }
        }

        public void Enqueue(T item)
        {
            lock (this)
            {
                m_queue.Enqueue(item);
            }
        }

        public T Peek()
        {
            lock (this)
            {
                return m_queue.Peek();
            }
        }

        public T[] ToArray()
        {
            lock (this)
            {
                return m_queue.ToArray();
            }
        }

        public void TrimExcess()
        {
            lock (this)
            {
                m_queue.TrimExcess();
            }
        }
    }
}
