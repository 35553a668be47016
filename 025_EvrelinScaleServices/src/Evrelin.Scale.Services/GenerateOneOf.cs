using System;
namespace OneOf
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    sealed class GenerateOneOfAttribute : Attribute
    {
    }
}
