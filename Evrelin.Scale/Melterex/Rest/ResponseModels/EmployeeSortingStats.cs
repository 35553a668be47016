using System.Collections.Generic;

namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents sorting stats organized by employee.
    /// </summary>
    public class EmployeeSortingStats
    {
        /// <summary>
        /// Dictionary of employees to units sorted.
        /// </summary>
        public required IDictionary<int, int> UnitsSorted { get; set; }
    }
}
