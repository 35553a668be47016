namespace EnumFastToStringGenerated
{
	/// <summary>
	/// Generates a fast ToString() method for an enum using
	/// a switch statement (avoids the use of reflection at runtime).
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Enum)]
	public sealed class EnumGeneratorAttribute : System.Attribute
	{
		/// <summary>
		/// Generates a fast ToString() method for an enum using
		/// a switch statement (avoids the use of reflection at runtime).
		/// </summary>
		public EnumGeneratorAttribute() { }
	}
}
