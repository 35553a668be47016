namespace Evrelin.Scale.Enums
{
    public enum StatusKind
    {
        None,
        Progress,
        Success,
        Failure
    }
}
