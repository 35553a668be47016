using System.Runtime.CompilerServices;

// ReSharper disable once CheckNamespace
namespace OneOf;

[System.AttributeUsage(System.AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
internal sealed class GenerateOneOfAttribute : System.Attribute
{
}
