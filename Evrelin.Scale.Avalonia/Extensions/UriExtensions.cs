namespace Evrelin.Scale.Avalonia.Extensions;

public static class UriExtensions
{
    public static string WithRoute(this string baseUrl, string route) => $"{baseUrl.TrimEnd('/')}/{route.TrimStart('/')}";

    public static Uri WithScheme(this Uri uri, string scheme) => new UriBuilder(uri) { Scheme = scheme, Port = uri.IsDefaultPort ? -1 : uri.Port }.Uri;
}
