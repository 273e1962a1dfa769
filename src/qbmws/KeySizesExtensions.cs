/*
 * Expands KeySizes ranges into single key sizes. Enumerate steps one range lazily, and
 * EnumerateAll flattens several ranges in order, keeping duplicates.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
namespace qbmws
{
    internal static class KeySizesExtensions
    {
        /// <summary>
        /// Yields MinSize, MinSize+SkipSize, and so on up to MaxSize, e.g. 512..1024 by 256 gives
        /// 512, 768, 1024. A SkipSize of zero gives MinSize alone.
        /// </summary>
        public static IEnumerable<int> Enumerate(this KeySizes keySizes)
        {
            if (keySizes == null) throw new System.ArgumentNullException(nameof(keySizes));
            // A MinSize above MaxSize yields nothing.
            int step = keySizes.MinSize;
            while (step <= keySizes.MaxSize)
            {
                yield return step;
                if (keySizes.SkipSize == 0)
                    yield break;
                step += keySizes.SkipSize;
            }
        }

        /// <summary>
        /// E.g. ranges 128..256 by 64 and 512..512 by 0 give 128, 192, 256, 512.
        /// </summary>
        public static IEnumerable<int> EnumerateAll(this IEnumerable<KeySizes> keySizesCollection)
        {
            // This method is not an iterator, so the null check runs at the call, while
            // Enumerate's own check waits for enumeration; a null range inside the collection
            // throws only then.
            if (keySizesCollection == null) throw new System.ArgumentNullException(nameof(keySizesCollection));
            return (from keySizes in keySizesCollection
                    from keySize in keySizes.Enumerate()
                    select keySize);
        }
    }
}
