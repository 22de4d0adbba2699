/*
 * Rounds a base quantity up to whole packs and returns the original quantity, pack size, pack
 * count and rounded total together.
 */
using System;

namespace ValbeVan.Common.Inventory
{
    public static class PackQuantityResolver
    {
        public static PackQuantityResolution Resolve(decimal recommendedBaseQuantity, decimal packSize)
        {
            if (recommendedBaseQuantity < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(recommendedBaseQuantity));
            }
            // Zero is rejected as well as negatives, since packSize is the divisor below.
            if (packSize <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(packSize));
            }

            // Partial packs round up. For example, 25 with pack size 12 gives 2.083…, so 3 packs
            // and a final 36; 24 gives exactly 2 packs and 24; 0 gives 0 and 0.
            var packCount = decimal.Ceiling(recommendedBaseQuantity / packSize);
            return new PackQuantityResolution(recommendedBaseQuantity, packSize, packCount, packCount * packSize);
        }
    }

    public sealed class PackQuantityResolution
    {
        public PackQuantityResolution(
            decimal recommendedBaseQuantity,
            decimal packSize,
            decimal packCount,
            decimal finalBaseQuantity)
        {
            RecommendedBaseQuantity = recommendedBaseQuantity;
            PackSize = packSize;
            PackCount = packCount;
            FinalBaseQuantity = finalBaseQuantity;
        }

        public decimal RecommendedBaseQuantity { get; }

        public decimal PackSize { get; }

        public decimal PackCount { get; }

        public decimal FinalBaseQuantity { get; }
    }
}
