namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Indicates that compiler support for a particular feature is required for the location where this attribute is applied.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = false)]
    internal sealed class CompilerFeatureRequiredAttribute : Attribute
    {
        /// <summary>
        /// The feature name for ref structs.
        /// </summary>
        public const string RefStructs = "RefStructs";

        /// <summary>
        /// The feature name for required members.
        /// </summary>
        public const string RequiredMembers = "RequiredMembers";

        /// <summary>
        /// Creates the attribute for the given feature.
        /// </summary>
        /// <param name="featureName">The name of the required feature.</param>
        public CompilerFeatureRequiredAttribute(string featureName)
        {
            // The only place the get-only FeatureName is set. The C# compiler finds this type by
            // its full name in System.Runtime.CompilerServices, so renaming or moving it stops the
            // required members in these models from compiling.
            FeatureName = featureName;
        }

        /// <summary>
        /// The name of the required feature.
        /// </summary>
        public string FeatureName { get; }

        /// <summary>
        /// Indicates whether the compiler may ignore the feature if it does not understand it.
        /// </summary>
        public bool IsOptional { get; set; }
    }
}
