using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace GaldaVel.SData
{
    /// <summary>
    /// The names of the media types: the long name is the MIME type each <see cref="MediaType"/> member carries in
    /// its <see cref="XmlEnumAttribute"/> (such as <c>application/json</c>), the short name the member's name in
    /// lower case (such as <c>json</c>).
    /// </summary>
    public static class MediaTypeNames
    {
        private static readonly Dictionary<MediaType, string> _names = typeof(MediaType)
            .GetFields(BindingFlags.Public | BindingFlags.Static)
            .Select(f => new { Type = (MediaType)f.GetValue(null), Xml = f.GetCustomAttributes(typeof(XmlEnumAttribute), false).Cast<XmlEnumAttribute>().FirstOrDefault() })
            .Where(x => x.Xml != null && !String.IsNullOrEmpty(x.Xml.Name))
            .ToDictionary(x => x.Type, x => x.Xml.Name);

        /// <summary>
        /// The MIME type of <paramref name="mediaType"/>; throws for a member that has none.
        /// </summary>
        public static string GetMediaType(MediaType mediaType)
        {
            string name;
            if (!TryGetMediaType(mediaType, out name))
                throw new ArgumentOutOfRangeException("mediaType", mediaType, null);
            return name;
        }

        public static bool TryGetMediaType(MediaType mediaType, out string name)
        {
            return _names.TryGetValue(mediaType, out name);
        }

        /// <summary>
        /// The media type of a MIME type, in any case; parameters after ';' are ignored.
        /// </summary>
        public static bool TryGetMediaType(string name, out MediaType mediaType)
        {
            mediaType = default(MediaType);
            if (name == null)
                return false;

            foreach (var text in new[] { name.Trim(), name.Split(';')[0].Trim() })
            {
                foreach (var pair in _names)
                {
                    if (String.Equals(pair.Value, text, StringComparison.OrdinalIgnoreCase))
                    {
                        mediaType = pair.Key;
                        return true;
                    }
                }
            }

            return false;
        }

        public static string GetShortMediaType(MediaType mediaType)
        {
            return mediaType.ToString().ToLowerInvariant();
        }

        /// <summary>
        /// The media type whose short name (its member name) is <paramref name="name"/>, in any case.
        /// </summary>
        public static bool TryGetShortMediaType(string name, out MediaType mediaType)
        {
            mediaType = default(MediaType);
            if (String.IsNullOrWhiteSpace(name))
                return false;

            foreach (MediaType value in Enum.GetValues(typeof(MediaType)))
            {
                if (String.Equals(GetShortMediaType(value), name.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    mediaType = value;
                    return true;
                }
            }

            return false;
        }
    }
}
