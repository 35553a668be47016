using System;
using EnumFastToStringGenerated;
using Evrelin.Scale.Enums;

namespace EnumFastToStringGenerated
{
    /// <summary>
    /// Switch-based counterparts for ReadingLogFilter, with its four members listed in declaration
    /// order. GetLengthFast returns 4 and must track the member count. The string overload of
    /// IsDefinedFast is case-sensitive, so "RMA" gives false while "Rma" gives true.
    /// </summary>
    public static class ReadingLogFilterEnumExtensions
    {
        /// <summary>
        /// A fast version of ToString() for ReadingLogFilter.
        /// </summary>
        /// <param name="states">The value of ReadingLogFilter.</param>
        /// <returns>The name of the enum value.</returns>
        public static string ToStringFast(this ReadingLogFilter states) => states switch
		{
			ReadingLogFilter.Order => nameof(ReadingLogFilter.Order),
			ReadingLogFilter.Product => nameof(ReadingLogFilter.Product),
			ReadingLogFilter.Rma => nameof(ReadingLogFilter.Rma),
			ReadingLogFilter.Reference => nameof(ReadingLogFilter.Reference),
			_ => throw new ArgumentOutOfRangeException(nameof(states), states, null)
		};

        /// <summary>
        /// A fast version of IsDefined()
        /// </summary>
        /// <param name="states">The value of ReadingLogFilter.</param>
        /// <returns>True if the value is named in this enum, otherwise false.</returns>
        public static bool IsDefinedFast(ReadingLogFilter states) => states switch
		{
			ReadingLogFilter.Order => true,
			ReadingLogFilter.Product => true,
			ReadingLogFilter.Rma => true,
			ReadingLogFilter.Reference => true,
			_ => false
		};

        /// <summary>
        /// A fast version of IsDefined()
        /// </summary>
        /// <param name="states">The name of the ReadingLogFilter.</param>
        /// <returns>True if the value is named in this enum, otherwise false.</returns>
        public static bool IsDefinedFast(string states) => states switch
		{
			"Order" => true,
			"Product" => true,
			"Rma" => true,
			"Reference" => true,
			_ => false
		};

        /// <summary>
        /// Mirrors the Display attribute names, which differ from the member names for Order
        /// ("Order #") and Rma ("RMA"). Use this rather than ToStringFast for user-facing labels.
        /// Undefined values throw.
        /// </summary>
        public static string ToDisplayFast(this ReadingLogFilter states) => states switch
		{
			ReadingLogFilter.Order => "Order #",
			ReadingLogFilter.Product => "Product",
			ReadingLogFilter.Rma => "RMA",
			ReadingLogFilter.Reference => "Reference",
			_ => throw new ArgumentOutOfRangeException(nameof(states), states, null)
		};

        /// <summary>
        /// A fast version of GetValues
        /// </summary>
        /// <returns>An array of the values of ReadingLogFilter.</returns>
        public static ReadingLogFilter[] GetValuesFast() => new ReadingLogFilter[]
		{
			ReadingLogFilter.Order,
			ReadingLogFilter.Product,
			ReadingLogFilter.Rma,
			ReadingLogFilter.Reference
		};

        /// <summary>
        /// A fast version of GetName()
        /// </summary>
        /// <returns>An array of the names of ReadingLogFilter.</returns>
        public static string[] GetNamesFast() => new string[]
		{
			nameof(ReadingLogFilter.Order),
			nameof(ReadingLogFilter.Product),
			nameof(ReadingLogFilter.Rma),
			nameof(ReadingLogFilter.Reference)
		};

        /// <summary>
        /// A fast version of Length.
        /// </summary>
        /// <returns>The count of ReadingLogFilter items.</returns>
        public static int GetLengthFast() => 4;
	}
}
