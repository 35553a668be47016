/*
 * Reinterprets an integer's bits as FileAttributes flags, with no validation.
 */
using System.IO;

namespace Evrelin.Scale.Updater.Extensions;

public static class IntegerExtensions
{
    public static FileAttributes ToFileAttributes(this int source)
    {
        return (FileAttributes)source;
    }
}
