/*
 * Masks strings by starring the middle, keeping about a quarter at each end.
 */
namespace Evrelin.Scale.Avalonia.Extensions
{
	public static class StringExtensions
	{
		public static string Censor(this string input)
		{
			return input.CensorNullable() ?? input;
		}

		public static string? CensorNullable(this string? input)
		{
			if (input is null)
			{
				return null;
			}

			// "abcdefgh" gives starLength 4, pivot 2: "ab****gh"; under four characters, all
			// stars.
			var starLength = input.Length / 2;
			var pivot = starLength / 2;

			if (starLength == 0 || pivot == 0)
			{
				return new string('*', input.Length);
			}

			return input[..pivot] +
				   new string('*', starLength) +
				   input[^pivot..];
		}
	}
}
