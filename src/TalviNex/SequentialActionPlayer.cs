using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Plays queued UI animations one after another, lower order first (queue order within one order). Skip ends
    /// the skippable ones at once (their OnSkip sets the end state); the others still play. OnComplete is raised
    /// when the whole queue is done.
    /// </summary>
    public class SequentialActionPlayer : MonoBehaviour
    {
        private const int DEFAULT_ORDER = 1;

        private readonly struct Entry
        {
            public readonly ISequentialAction Action;
            public readonly int Order;
            public readonly bool CanSkip;
            public readonly int Sequence;

            public Entry(ISequentialAction action, int order, bool canSkip, int sequence)
            {
                Action = action;
                Order = order;
                CanSkip = canSkip;
                Sequence = sequence;
            }
        }

        private readonly List<Entry> _queue = new List<Entry>();
        private Coroutine _playing;
        private Coroutine _current;
        private Entry _currentEntry;
        private bool _hasCurrent;
        private bool _currentDone;
        private bool _skipRequested;
        private bool _finished;
        private int _sequence;

        public event Action OnComplete;

        public bool IsPlaying => _playing != null;

        public void Add(ISequentialAction action, int order = DEFAULT_ORDER, bool canSkip = true)
        {
            if (action == null)
                return;

            _queue.Add(new Entry(action, order, canSkip, _sequence++));
        }

        public void Play()
        {
            if (_playing != null)
                return;

            if (!isActiveAndEnabled)
            {
                SkipAllNow();
                return;
            }

            _finished = false;
            var playing = StartCoroutine(PlayQueue());
            // The first step runs at once: a queue that ends there is not left marked as playing.
            if (!_finished)
                _playing = playing;
        }

        /// <summary>
        /// Skips what can be skipped; true while a sequence is playing (the input that asked for it is used up).
        /// </summary>
        public bool Skip()
        {
            if (_playing == null)
                return false;

            _skipRequested = true;
            if (_hasCurrent && _currentEntry.CanSkip && _current != null)
            {
                StopCoroutine(_current);
                _current = null;
            }

            return true;
        }

        public void ClearCompleteEvent()
        {
            OnComplete = null;
        }

        private IEnumerator PlayQueue()
        {
            _skipRequested = false;
            int index = 0;
            while (TryTakeNext(out var entry))
            {
                _currentEntry = entry;
                _hasCurrent = true;
                if (_skipRequested && entry.CanSkip)
                {
                    entry.Action.OnSkip();
                }
                else
                {
                    var routine = entry.Action.OnExecute(index);
                    if (routine != null)
                    {
                        _currentDone = false;
                        _current = StartCoroutine(RunCurrent(routine));
                        // Waited frame by frame: a coroutine stopped by Skip never resumes one that yields on it.
                        while (!_currentDone && _current != null)
                            yield return null;

                        // Stopped by Skip: the action did not reach its end by itself.
                        if (_current == null)
                            entry.Action.OnSkip();
                    }

                    _current = null;
                }

                _hasCurrent = false;
                index++;
            }

            _playing = null;
            _finished = true;
            _skipRequested = false;
            OnComplete?.Invoke();
        }

        private IEnumerator RunCurrent(IEnumerator routine)
        {
            yield return routine;
            _currentDone = true;
        }

        private void SkipAllNow()
        {
            while (TryTakeNext(out var entry))
                entry.Action.OnSkip();

            OnComplete?.Invoke();
        }

        private bool TryTakeNext(out Entry entry)
        {
            entry = default;
            if (_queue.Count == 0)
                return false;

            int best = 0;
            for (int i = 1; i < _queue.Count; i++)
            {
                var candidate = _queue[i];
                if (candidate.Order < _queue[best].Order
                    || (candidate.Order == _queue[best].Order && candidate.Sequence < _queue[best].Sequence))
                    best = i;
            }

            entry = _queue[best];
            _queue.RemoveAt(best);
            return true;
        }

        private void OnDisable()
        {
            if (_playing == null)
                return;

            StopAllCoroutines();
            _playing = null;
            _current = null;
            if (_hasCurrent)
                _currentEntry.Action.OnSkip();
            _hasCurrent = false;
            SkipAllNow();
        }
    }
}
