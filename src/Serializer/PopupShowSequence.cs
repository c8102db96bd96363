/*
 * Decides by session count when a recurring popup should appear. It remembers the session of the
 * last show and how many shows have happened, and uses that count to pick the required gap from a
 * schedule the caller passes in. Both fields default to 0, also on saves that lack them.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

namespace Serializer
{
    [Serializable]
    public class PopupShowSequence
    {
        [OptionalField]
        [SerializeField]
        private int _previousShow;

        [OptionalField]
        [SerializeField]
        private int      _phase;

        // Takes:
        //   - Amount of logins
        //   - intervals to next show
        // Returns: True if it has not been shown within the interval
        //
        public bool NeedsToBeShownThisSession(int sessionNumber, int[] intervals)
        {
            int intervalCount = intervals.Length;

            // An empty schedule, or one whose last gap is zero or less, turns the popup off
            // entirely.
            if (intervalCount == 0 || intervals[intervalCount - 1] <= 0)
            {
                return false;
            }

            int   ershowedSessionDelta = sessionNumber - _previousShow;
            int   intervalToUse;

            // The phase indexes the schedule until it runs past the end, after which the last gap
            // repeats. With intervals {1, 3, 5}, previous show 0 and phase 0: session 1 shows,
            // session 3 does not (2 < 3), session 4 shows, then every show needs a gap of 5.
            if (_phase < intervalCount)
            {
                intervalToUse = intervals[_phase];
            }
            else
            {
                intervalToUse = intervals[intervalCount - 1];
            }

            // Showing records the session and advances the phase, so a second call in the same
            // session returns false unless the current gap is zero or less.
            if (ershowedSessionDelta >= intervalToUse)
            {
                _previousShow = sessionNumber;
                _phase++;
                return true;
            }

            return false;
        }

        public string ToString()
        {
            return "Previous show at session " + _previousShow + ", Current phase " + _phase;
        }
    }
}
