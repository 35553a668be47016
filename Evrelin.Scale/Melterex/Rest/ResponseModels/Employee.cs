namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents an employee account.
    /// </summary>
    public class Employee
    {
        /// <summary>
        /// The employee ID.
        /// </summary>
        public required int Id { get; set; }

        /// <summary>
        /// The email address.
        /// </summary>
        public required string Email { get; set; }

        /// <summary>
        /// The full name of the employee.
        /// </summary>
        public required string FullName { get; set; }

        /// <summary>
        /// The first name.
        /// </summary>
        public required string FirstName { get; set; }

        /// <summary>
        /// The last name.
        /// </summary>
        public required string LastName { get; set; }
    }
}
