/*
 * An array-backed stack that keeps its items unique: pushing an item already present moves it to
 * the top. Remove takes an item out of any position and compacts the rest downwards, keeping their
 * order. The array doubles when full and never shrinks.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    internal class ReArrangableStack<T>
    {
        private T[] _container;
        private int _capacity; //동적 배열
        private int _count;

        public ReArrangableStack()
        {
            _container = System.Array.Empty<T>();
            _capacity = 0;
            _count = 0;
        }

        public ReArrangableStack(int capacity)
        {
            _container = new T[capacity];
            _capacity = capacity;
            _count = 0;
        }
    
        public void Push(T item, bool allowPullOut = false)
        {
            // Removing the existing item first lowers _count, so the slot at the end is free
            // without a resize.
            if (Contain(item))
            {
                Remove(item);
                _container[_count] = item;
                _count++;
            }
            else
            {
                ResizeIfNeeded();
                _container[_count] = item;
                _count++;
            }
            
            Debug.Log($"Top: {GetItem(_count - 1).GetType().Name}");
        }

        public T Pop()
        {
            if (IsEmpty())
            {
                throw new System.IndexOutOfRangeException("ReArrangableStack Is Empty");
            }
            // The slot is reset to default so the array drops its reference to the popped item.
            var index = GetIndex();
            var item = _container[index];
            _container[index] = default(T);
            _count--;
            
            return item;
        }

        /// <summary>
        /// Only the first match is cleared, and ReArrange then closes the gap. Tracing [A, B, C]
        /// with B removed: [A, _, C] becomes [A, C] and _count goes from 3 to 2. Any stored entry
        /// equal to default(T) is treated as a hole and dropped too.
        /// </summary>
        public void Remove(T item)
        {
            for (int index = 0; index < _count; index++)
            {
                var target = GetItem(index);
                if (target.Equals(item))
                {
                    target = default(T);
                    SetItem(target, index);
                    break;
                }
            }

            // ReArrange returns the last filled index, so adding 1 gives the new count; for an
            // empty stack it returns -1, which gives 0.
            _count = ReArrange() + 1;
        }

        public T Peek()
        {
            if (IsEmpty())
            {
                throw new System.IndexOutOfRangeException("ReArrangableStack Is Empty");
            }
            return _container[GetIndex()];
        }

        public bool Contain(T item)
        {
            for (int index = 0; index < _count; index++)
            {
                if (GetItem(index).Equals(item))
                {
                    return true;
                }
            }
            
            return false;
        }

        private void SetItem(T item, int index)
        {
            _container[index] = item;
        }

        private T GetItem(int index)
        {
            return _container[index];
        }

        private int GetIndex()
        {
            return _count - 1;
        }
        
        public bool IsEmpty()
        {
            return _count <= 0;
        }

        /// <summary>
        /// Capacity grows 0, 2, 4, 8 as pushes fill it.
        /// </summary>
        private void ResizeIfNeeded()
        {
            if (_capacity <= _count)
            {
                int newCapacity = _capacity == 0 ? 2 : _capacity * 2;
                T[] newContainer = new T[newCapacity];
                System.Array.Copy(_container, newContainer, _container.Length);
                _container = newContainer;
                _capacity = newCapacity;
            }  
        }

        /// <summary>
        /// Slides each non-default entry down to the next free slot. delta is the negative distance
        /// to move, and stays zero until a hole has been seen.
        /// </summary>
        private int ReArrange()
        {
            if (IsEmpty())
            {
                return -1;
            }
            
            int newIndex = -1;
            for (int index = 0; index < _count; index++)
            {
                if (!EqualityComparer<T>.Default.Equals(default(T), _container[index]))
                {
                    int delta = newIndex + 1 - index;
                    if (delta != 0)
                    {
                        _container[index + delta] = _container[index];
                        _container[index] = default(T);
                    }

                    newIndex++;
                }
            }

            return newIndex;
        }
    }
}
