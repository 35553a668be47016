namespace Evrelin.Scale.Enums
{
	/// <summary>This represents sufficient enough platforms to differentiate where an application is being hosted.</summary>
	public enum Platform : byte
    {
		/// <summary>
		/// Byte-backed; Unknown is 0, the value when no platform is set.
		/// </summary>
		Unknown,
		Web,
		Mobile,
		Desktop
    }
}
