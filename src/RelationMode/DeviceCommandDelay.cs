using System;
using System.Collections.Generic;

namespace Valtero.RelationMode
{
    /// <summary>
    /// Holds back repeated commands to one device: after an address is let through, further
    /// calls for it are delayed until DELAY_SECONDS have passed.
    /// </summary>
    public class DeviceCommandDelay
    {
        /// <summary>
        /// Length of the delay window in seconds.
        /// </summary>
        public const int DELAY_SECONDS = 10;

        private Dictionary<string, DateTime> _lastCommandTime = new Dictionary<string, DateTime>();

        /// <summary>
        /// True while the address is inside its delay window. Otherwise the time is noted, so the
        /// window starts again, and false is returned.
        /// </summary>
        public bool IsDeviceDelay(string ipAddress)
        {
            DateTime now = DateTime.Now;

            if (_lastCommandTime.TryGetValue(ipAddress, out DateTime lastTime) && now < lastTime.AddSeconds(DELAY_SECONDS))
            {
                return true;
            }

            _lastCommandTime[ipAddress] = now;
            return false;
        }
    }
}
