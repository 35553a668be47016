namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents a summary of sort boxes.
    /// </summary>
    public class SortBoxesSummary
    {
        /// <summary>
        /// The total quantity of sort boxes.
        /// </summary>
        public int All
        {
            // Computed on every read from the three stored counts and never stored itself. For
            // example, 3 ready, 2 being sorted and 5 empty give 10.
            get { return ReadyToShip + BeingSorted + Empty; }
        }

        /// <summary>
        /// The total quantity of sort boxes that are ready to ship.
        /// </summary>
        public required int ReadyToShip { get; set; }

        /// <summary>
        /// The total quantity of sort boxes that are being sorted.
        /// </summary>
        public required int BeingSorted { get; set; }

        /// <summary>
        /// The total quantity of sort boxes that are in use.
        /// </summary>
        public int InUse
        {
            // Excludes Empty, so with the same counts InUse is 5 and All minus InUse always equals
            // Empty.
            get { return ReadyToShip + BeingSorted; }
        }

        /// <summary>
        /// The total quantity of sort boxes that are empty.
        /// </summary>
        public required int Empty { get; set; }
    }
}
