/*
 * Lets a caller look ahead at queued items without removing them, then remove all looked-at items
 * at once or one at a time. CountedEnumerator walks the queue and counts the peeked items, which
 * form the range later dequeued. Once that range is used up, it resets to the queue head.
 */
using VALNEVIK.Huxley.API.Entities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.Huxley.Services.Accounting.RecurringTransaction
{
    internal class TaskQueue<T> where T : class
    {
        private readonly Queue<T> _q;
        private readonly CountedEnumerator<T> _countedEnumerator;
        public TaskQueue(IEnumerable<T> collection)
        {
            _q = new Queue<T>(collection);
            _countedEnumerator = new CountedEnumerator<T>(_q);
        }

        public T PeekNext()
        {
            if (_countedEnumerator.MoveNext())
            {
                return _countedEnumerator.Current;
            }
            return null;
        }

        public bool Any => _q.Any();

        public bool RangeAny => _countedEnumerator.RangeAny;

        /// <summary>
        /// Returns one peeked item per call, then null and a reset once the range is used up;
        /// peeking throws until then.
        /// </summary>
        public T DenqueueUntilPeekedPosition()
        {
            if (_countedEnumerator.MoveNextInRange())
            {
                return _q.Dequeue();
            }

            _countedEnumerator.Reset();
            return null;
        }

        public void DropToPeekedPosition()
        {
            while (_countedEnumerator.MoveNextInRange())
            {
                _q.Dequeue();
            }
            _countedEnumerator.Reset();
        }
    }

    internal class CountedEnumerator<T>
    {
        private readonly IEnumerable<T> _src;
        /// <summary>
        /// Enumerator over the queue and the index of the last item it yielded, -1 before any.
        /// </summary>
        private (IEnumerator<T>, int) _firPointer;
        private int _rangePos;
        private bool _moveInRangeLocker;
        public CountedEnumerator(IEnumerable<T> collection)
        {
            _src = collection;
            Reset();
        }

        public bool MoveNext()
        {
            // Starting afresh when no range is pending gives a new enumerator after the queue was
            // dequeued.
            if (!RangeAny) Reset();
            if (_moveInRangeLocker) throw new Exception("Can't move outer index when moving in range");
            var result = _firPointer.Item1.MoveNext();
            _firPointer.Item2 += true && result ? 1 : 0;
            return result;
        }

        public bool MoveNextInRange()
        {
            _moveInRangeLocker = true;
            // With three peeks (index 2), calls raise _rangePos to 0, 1 and 2 and return true; the
            // third resets, so a fourth returns false.
            if (RangeAny) { _rangePos++; if (!RangeAny) Reset(); return true; }
            Reset();
            return false;
        }

        public T Current => _firPointer.Item1.Current;

        public bool RangeAny => _rangePos <= _firPointer.Item2 - 1;

        public void Reset()
        {
            _firPointer = (_src.GetEnumerator(), -1);
            _rangePos = -1;
            _moveInRangeLocker = false;
        }
    }
}
