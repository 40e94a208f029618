// Stands in for the game's servers: the login side's own state, a maintenance window during which logins answer 10.
using System;

namespace Servers
{
    internal sealed partial class Store
    {
        public DateTime MaintenanceStart = DateTime.MinValue;
        public DateTime MaintenanceEnd = DateTime.MinValue;

        public bool InMaintenance
        {
            get { return DateTime.Now >= MaintenanceStart && DateTime.Now < MaintenanceEnd; }
        }
    }
}
