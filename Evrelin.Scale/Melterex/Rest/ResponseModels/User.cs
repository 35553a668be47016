// Stand-in for a model of the maker's Melterex.Rest library (not served): the plainest form its users imply.
namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents a user.
    /// </summary>
    public class User
    {
        /// <summary>
        /// The unique ID of the user.
        /// </summary>
        public required int Id { get; set; }

        /// <summary>
        /// The user's full name.
        /// </summary>
        public required string FullName { get; set; }
    }
}
