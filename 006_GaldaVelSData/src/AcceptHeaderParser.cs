/*
 * Splits an Accept header on commas, builds a MediaTypeRange from each non-empty piece, and
 * returns them with the highest Quality first; a null or empty header yields an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GaldaVel.SData
{
    public static class AcceptHeaderParser
    {
        const string MediaRangeDelimiter = ",";

        public static List<MediaTypeRange> Parse(string acceptHeader)
        {
            var mediaRanges = new List<MediaTypeRange>();

            if (!string.IsNullOrEmpty(acceptHeader))
            {
                var rangeNames = acceptHeader.Split(new string[] { MediaRangeDelimiter }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var rangeName in rangeNames)
                {
                    var mediaRange = new MediaTypeRange(rangeName);
                    mediaRanges.Add(mediaRange);
                }
            }

            // OrderByDescending is a stable sort, so ranges with equal Quality keep their order
            // from the header.
            return mediaRanges.OrderByDescending(mediaRange => mediaRange.Quality).ToList();
        }
    }
}
