using System;
using System.Collections.Generic;

namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents the number of units sorted by hour over a date range.
    /// </summary>
    public class DateRangeSortingStats
    {
        /// <summary>
        /// The hourly statistics.
        /// </summary>
        public required IDictionary<DateTime, int?> ByHourUtc { get; set; }
    }
}
