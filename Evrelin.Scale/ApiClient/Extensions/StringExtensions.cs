/*
 * Null-tolerant helpers that escape or unescape a single URI path segment.
 */
namespace Evrelin.Scale.ApiClient.Extensions;

public static class StringExtensions
{
	public static string UriEncode(this string value)
	{
		// Null, empty or whitespace input gives null, not an empty string.
		if (string.IsNullOrWhiteSpace(value))
		{
			return null;
		}

		return Uri.EscapeDataString(value);
	}

	public static string UriDecode(this string value)
	{
		if (string.IsNullOrWhiteSpace(value))
		{
			return null;
		}

		return Uri.UnescapeDataString(value);
	}

	public static string UriDecodeCatchAllParameter(this string value)
	{
		if (string.IsNullOrWhiteSpace(value))
		{
			return null;
		}

		// Trailing slashes are removed before unescaping, so "12%2F34/" becomes "12/34".
		return Uri.UnescapeDataString(value.TrimEnd('/'));
	}
}
