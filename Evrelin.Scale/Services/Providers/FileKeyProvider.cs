/*
 * Reads a long model number from a fixed key file under a root directory and turns it into a
 * HardwareKey through HardwareKeyParser. A missing file or any read failure gives null instead of
 * throwing.
 */
using Evrelin.Scale.Helpers;
using Evrelin.Scale.Core.Records;
using System;
using System.IO;

namespace Evrelin.Scale.Services.Providers
{
    public class FileKeyProvider
    {
        public static HardwareKey? TryResolveKey()
        {
            long? model = FileKeyProvider.TryResolveModel();

            if (model.HasValue)
            {
                return HardwareKeyParser.Parse(model.Value);
            }

            return null;
        }

        public static long? TryResolveModel()
        {
            try
            {
                string filePath = Path.Combine(Evrelin.Scale.Constants.HardwareKeyFileRootDir, "4DScale", ".key");

                if (File.Exists(filePath))
                {
                    byte[] bytes = File.ReadAllBytes(path: filePath);

                    // Uses the first eight bytes in machine byte order; a shorter file throws,
                    // which the catch turns into null.
                    return BitConverter.ToInt64(bytes);
                }

                return null;
            }
            catch
            {
                return null;
            }
        }
    }
}
