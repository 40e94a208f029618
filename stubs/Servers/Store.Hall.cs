// Stands in for the game's servers: what the hall reads of the server's state, the time left to a planned maintenance.
using System;

namespace Servers
{
    internal sealed partial class Store
    {
        /// <summary>The entry's maintainTime: milliseconds until the next maintenance window starts, 0 when none is planned.</summary>
        public long MillisecondsToMaintenance
        {
            get { return DateTime.Now < MaintenanceStart ? (long)(MaintenanceStart - DateTime.Now).TotalMilliseconds : 0; }
        }
    }
}
