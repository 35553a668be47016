namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents the sort box display options for the hub using its hardware component.
    /// </summary>
    public class SortBoxDisplay
    {
        /// <summary>
        /// The index of the sort box counting from left to right as a 1-based index.
        /// </summary>
        public required int OrdinalNumber { get; set; }

        /// <summary>
        /// The zero-based row index of this sort box on the physical wall.
        /// </summary>
        public required int RowPosition { get; set; }

        /// <summary>
        /// The zero-based column index of this sort box on the physical wall.
        /// </summary>
        public required int ColPosition { get; set; }
    }
}
