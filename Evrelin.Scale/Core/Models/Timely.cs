using System;

namespace Evrelin.Scale.Core.Models;

/// <summary>
/// A class that represents a value with a timestamp and an acceptable age.
/// </summary>
/// <param name="acceptableAge">The acceptable age of the value.</param>
public class Timely<T>(TimeSpan acceptableAge) where T : class
{
	/// <summary>
	/// The acceptable age of the value.
	/// </summary>
	private TimeSpan AcceptableAge { get; } = acceptableAge;
	
	/// <summary>
	/// The timestamp of the value.
	/// </summary>
	private DateTime Timestamp { get; set; }

	/// <summary>
	/// The value.
	/// </summary>
	private T Value { get; set; }

	/// <summary>
	/// The age of the value.
	/// </summary>
	private TimeSpan Age => DateTime.UtcNow - Timestamp;

	/// <summary>
	/// Set a new value and timestamp.
	/// </summary>
	/// <param name="value">The new value.</param>
	/// <returns>The new timestamp.</returns>
	public DateTime AcceptValue(T value)
	{
		// The clock is read once so the returned timestamp matches the stored one exactly.
		DateTime timestamp = DateTime.UtcNow;
		
		Value = value;
		Timestamp = timestamp;

		return timestamp;
	}

	/// <summary>
	/// Use the value.
	/// </summary>
	/// <returns>The value.</returns>
	public T UseValue()
	{
		// The comparison is strict, so a value exactly AcceptableAge old is still returned. Before
		// any AcceptValue, Value is null.
		return Age > AcceptableAge
			? null
			: Value;
	}

	/// <summary>
	/// Clear the value.
	/// </summary>
	/// <returns>The timestamp.</returns>
	public DateTime ClearValue()
	{
		DateTime timestamp = DateTime.UtcNow;
		
		Value = null!;
		// The clock restarts, but UseValue still returns null because Value was cleared.
		Timestamp = timestamp;

		return timestamp;
	}
}
