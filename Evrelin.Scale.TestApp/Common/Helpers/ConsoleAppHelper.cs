/*
 * Console prompting helpers: each question re-prints its prompt until the reply is non-blank or
 * parses to an accepted value, then prints a blank line. Kill shows a fatal message in red and
 * ends the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evrelin.Scale.TestApp.Common.Helpers;

public static class ConsoleAppHelper
{
	public static void PromptUserToPressEnter(string message = "Press Enter to continue...")
	{
		Console.WriteLine(message);
		Console.ReadLine();
		Console.WriteLine();
	}

	public static string AskUser(string message)
	{
		string input;
		do
		{
			Console.WriteLine(message);
			input = Console.ReadLine()!;
		}
		while (string.IsNullOrWhiteSpace(input));
		Console.WriteLine();
		return input;
	}
	
	/// <summary>
	/// Takes the first character of the reply in upper case, so an empty line gives '\0', which
	/// fails the acceptable check unless listed, and the prompt repeats.
	/// </summary>
	public static char AskUser(string message, char[] acceptable) => AskUser(message, acceptable, line => line?.ToUpper().FirstOrDefault());
	public static bool AskUserYesNo(string message)
	{
		char result = AskUser(message + " (Y/N)", ['Y', 'y', 'N', 'n']);
		return result switch
		{
			'Y' or 'y' => true,
			'N' or 'n' => false,
			_ => throw new NotSupportedException(),
		};
	}

	public static T AskUser<T>(string message, IEnumerable<T> acceptable, Func<string, T> parse) where T : class
	{
		T result;
		do
		{
			Console.Write(message);
			Console.Write(' ');
			string input = Console.ReadLine()!;
			result = parse(input);
		}
		while (result is null || !acceptable.Contains(result));

		Console.WriteLine();
		return result;
	}

	/// <summary>
	/// A parse that returns null repeats the prompt, just as a value outside acceptable does.
	/// </summary>
	public static T AskUser<T>(string message, IEnumerable<T> acceptable, Func<string, T?> parse) where T : struct
	{
		T? result;
		do
		{
			Console.Write(message);
			Console.Write(' ');
			string input = Console.ReadLine()!;
			result = parse(input);
		}
		while (result is null || !acceptable.Contains(result.Value));

		Console.WriteLine();
		return result.Value;
	}

	public static Exception Kill(string message)
	{
		Console.ForegroundColor = ConsoleColor.Red;
		Console.WriteLine(message);
		Console.WriteLine();
		Console.ResetColor();
#pragma warning disable CA1416
		// Exit code 1. Because Kill returns an Exception, callers can write throw Kill(...) where
		// a value is required.
		Environment.Exit(1);
#pragma warning restore CA1416
		return new InvalidProgramException(message);
	}
}
