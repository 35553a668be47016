/*
 * Formats a Version with three fields when its revision is zero, otherwise in full.
 */
using System;

namespace Evrelin.Scale.Avalonia.Extensions
{
	public static class VersionExtensions
	{
		private const int VersionFields = 3;

		public static string ToSmartVersionString(this Version version)
		{
			return version.Revision == 0 ? version.ToString(VersionFields) : version.ToString();
		}
	}
}
