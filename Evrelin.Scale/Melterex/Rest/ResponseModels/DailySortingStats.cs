using System;
using System.Collections.Generic;

namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents the number of units sorted by hour of the day.
    /// </summary>
    public class DailySortingStats
    {
        /// <summary>
        /// The hourly statistics.
        /// </summary>
        public required IDictionary<DateTime, int?> ByHourUtc { get; set; }
    }
}
