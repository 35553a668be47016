/*
 * Loads image assets by URI and caches each Bitmap in one static dictionary shared by all derived
 * converters, so repeat requests skip decoding.
 */
using Avalonia.Media.Imaging;
using Avalonia;
using Avalonia.Platform;
using System;
using System.Collections.Concurrent;

namespace Evrelin.Scale.Avalonia.Converters
{
    public class BaseBitmapValueConverter
    {
        private static readonly ConcurrentDictionary<string?, Bitmap> Store = new();

        protected static object? GetFromStore(string? imageSource)
        {
            if (Store.ContainsKey(imageSource))
            {
                return Store[imageSource];
            }

            var uri = new Uri(imageSource!, UriKind.RelativeOrAbsolute);
            using var asset = AssetLoader.Open(uri);
            var bitmap = new Bitmap(asset);

            // If two calls race on one source, TryAdd keeps the first bitmap.
            Store.TryAdd(imageSource, bitmap);
            return bitmap;
        }
    }
}
