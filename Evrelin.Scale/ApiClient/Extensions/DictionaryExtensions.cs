/*
 * Builds a URL query string from a dictionary of parameters.
 */
namespace Evrelin.Scale.ApiClient.Extensions;

public static class DictionaryExtensions
{
	public static string ToUrlParameterString(
		this IDictionary<string, string> source)
	{
		if (source.Count == 0)
		{
			return string.Empty;
		}

		// Keys and values are encoded separately, so {"a": "b c"} yields "?a=b+c".
		var encodedPairs = source
			.Select(pair => System.Web.HttpUtility.UrlEncode(pair.Key) + "=" +
								  System.Web.HttpUtility.UrlEncode(pair.Value))
			.ToList();

		var result = string.Join("&", encodedPairs);

		return "?" + result;
	}
}
