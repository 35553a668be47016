/*
 * Stores the active hardware key as a single file named .key in a 4DScale folder under the shared
 * key root. Reads return null when the file is absent, and writes create the folder first so the
 * first write succeeds on a clean machine.
 */
using System.IO;

namespace Evrelin.Scale.ModelSwitcher.Helpers;

internal static class KeyFileHelper
{
    private static string keyDir = Path.Combine(Constants.HardwareKeyFileRootDir, "4DScale");
    private static string keyFilePath = Path.Combine(keyDir, ".key");

    internal static byte[]? ReadKeyFile()
    {
        if (!File.Exists(keyFilePath))
        {
            return null;
        }

        return File.ReadAllBytes(keyFilePath);
    }

    internal static void WriteKeyFile(byte[] keyBytes)
    {
        Directory.CreateDirectory(keyDir);
        File.WriteAllBytes(keyFilePath, keyBytes);
    }

    internal static void DeleteKeyFile()
    {
        File.Delete(keyFilePath);
    }
}
