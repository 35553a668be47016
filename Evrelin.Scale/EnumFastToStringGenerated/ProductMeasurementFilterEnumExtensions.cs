using System;
using EnumFastToStringGenerated;
using Evrelin.Scale.Enums;

namespace EnumFastToStringGenerated
{
    /// <summary>
    /// Switch-based counterparts to Enum.ToString, GetValues, GetNames, IsDefined and the member
    /// count for ProductMeasurementFilter. Every list here must hold the same three members in
    /// declaration order, and GetLengthFast must return that count. The string overload of
    /// IsDefinedFast matches exact names only, so "case" gives false.
    /// </summary>
    public static class ProductMeasurementFilterEnumExtensions
    {
        /// <summary>
        /// A fast version of ToString() for ProductMeasurementFilter.
        /// </summary>
        /// <param name="states">The value of ProductMeasurementFilter.</param>
        /// <returns>The name of the enum value.</returns>
        public static string ToStringFast(this ProductMeasurementFilter states) => states switch
		{
			ProductMeasurementFilter.Case => nameof(ProductMeasurementFilter.Case),
			ProductMeasurementFilter.Product => nameof(ProductMeasurementFilter.Product),
			ProductMeasurementFilter.Shipping => nameof(ProductMeasurementFilter.Shipping),
			_ => throw new ArgumentOutOfRangeException(nameof(states), states, null)
		};

        /// <summary>
        /// A fast version of IsDefined()
        /// </summary>
        /// <param name="states">The value of ProductMeasurementFilter.</param>
        /// <returns>True if the value is named in this enum, otherwise false.</returns>
        public static bool IsDefinedFast(ProductMeasurementFilter states) => states switch
		{
			ProductMeasurementFilter.Case => true,
			ProductMeasurementFilter.Product => true,
			ProductMeasurementFilter.Shipping => true,
			_ => false
		};

        /// <summary>
        /// A fast version of IsDefined()
        /// </summary>
        /// <param name="states">The name of the ProductMeasurementFilter.</param>
        /// <returns>True if the value is named in this enum, otherwise false.</returns>
        public static bool IsDefinedFast(string states) => states switch
		{
			"Case" => true,
			"Product" => true,
			"Shipping" => true,
			_ => false
		};

        /// <summary>
        /// Returns each member's Display(Name) text. Here every Display name equals the member
        /// name, so the result matches ToStringFast. A value with no named member throws
        /// ArgumentOutOfRangeException instead of falling back to the number.
        /// </summary>
        public static string ToDisplayFast(this ProductMeasurementFilter states) => states switch
		{
			ProductMeasurementFilter.Case => "Case",
			ProductMeasurementFilter.Product => "Product",
			ProductMeasurementFilter.Shipping => "Shipping",
			_ => throw new ArgumentOutOfRangeException(nameof(states), states, null)
		};

        /// <summary>
        /// A fast version of GetValues
        /// </summary>
        /// <returns>An array of the values of ProductMeasurementFilter.</returns>
        public static ProductMeasurementFilter[] GetValuesFast() => new ProductMeasurementFilter[]
		{
			ProductMeasurementFilter.Case,
			ProductMeasurementFilter.Product,
			ProductMeasurementFilter.Shipping
		};

        /// <summary>
        /// A fast version of GetName()
        /// </summary>
        /// <returns>An array of the names of ProductMeasurementFilter.</returns>
        public static string[] GetNamesFast() => new string[]
		{
			nameof(ProductMeasurementFilter.Case),
			nameof(ProductMeasurementFilter.Product),
			nameof(ProductMeasurementFilter.Shipping)
		};

        /// <summary>
        /// A fast version of Length.
        /// </summary>
        /// <returns>The count of ProductMeasurementFilter items.</returns>
        public static int GetLengthFast() => 3;
	}
}
