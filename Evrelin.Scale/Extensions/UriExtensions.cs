namespace Evrelin.Scale.Extensions;

public static class UriExtensions
{
    public static string WithoutScheme(this Uri uri)
    {
        var authority = uri.Authority; // Host and port
        var path = uri.PathAndQuery;   // Path and query
        var fragment = uri.Fragment;   // Fragment (if any)

        return (authority + path + fragment).TrimEnd('/');
    }
}
