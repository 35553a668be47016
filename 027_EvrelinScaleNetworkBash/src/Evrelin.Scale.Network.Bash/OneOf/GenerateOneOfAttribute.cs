namespace OneOf
{
    [System.AttributeUsage(System.AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    internal sealed class GenerateOneOfAttribute : System.Attribute
    {
        public GenerateOneOfAttribute() { }
    }
}
