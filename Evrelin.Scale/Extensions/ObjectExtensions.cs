namespace Evrelin.Scale.Extensions;

public static class ObjectExtensions
{
    public static TResult Let<T, TResult>(this T source, Func<T, TResult> selector)
    {
        return selector(source);
    }
}
