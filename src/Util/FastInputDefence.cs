/*
 * Flags rapid repeated input by keeping the times of recent calls in _timerList.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valtero.Util
{
    class FastInputDefence
    {
        private List<DateTime> _timerList;

        public FastInputDefence()
        {
            _timerList = new List<DateTime>();
        }

        public bool CheckFastInput()
        {
            DateTime now = DateTime.Now;

            for(var i = 0; i < _timerList.Count(); i ++)
            {
                if(_timerList[i] < now.AddSeconds(-5))
                {
                    _timerList.RemoveAt(i);
                    i--;
                }
            }

            _timerList.Add(now);

            // Returns true from the sixth call within five seconds onward; calls that return true
            // are recorded too, so the flag stays on while input keeps coming.
            if (_timerList.Count() > 5)
            {
                return true;
            }

            return false;
        }
    }
}
