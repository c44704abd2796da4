using System;
using System.Globalization;
using Helpers.Enums;
using NanoidDotNet;

namespace Helpers.Classes
{
    /// <summary>
    /// Ids of event assets: parts joined by "~", the way layout ids are built.
    /// </summary>
    public static class EventAsset
    {
        private const string Separator = "~";

        /// <summary>
        /// The current UTC time as yyyyMMdd-HHmmss_fff, which sorts by time. With
        /// withRandomSuffix a "-" and six random characters follow, so ids made in the same
        /// millisecond still differ; callers that add a unique part of their own pass false.
        /// </summary>
        public static string GetNewTimeStampId(bool withRandomSuffix = true)
        {
            var timeStamp = DateTime.UtcNow.ToString("yyyyMMdd-HHmmss_fff", CultureInfo.InvariantCulture);
            return withRandomSuffix ? timeStamp + "-" + Nanoid.Generate("0123456789abcdefghijklmnopqrstuvwxyz", 6) : timeStamp;
        }

        /// <summary>
        /// kind~uniqueNanoId~fileName.extension, e.g. newscreenmail~20250101-120000_000-abc123~photo.png.
        /// </summary>
        public static string BuildEventAssetId(string uniqueNanoId, EventAssetTypeEnum assetType, string fileName, string extension)
        {
            return assetType.ToString().ToLowerInvariant() + Separator + uniqueNanoId + Separator + fileName + extension;
        }
    }
}
