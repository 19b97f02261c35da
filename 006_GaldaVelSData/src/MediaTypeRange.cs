namespace GaldaVel.SData
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Globalization;

    public class MediaTypeRange
    {
        private const string ParameterDelimiter = ";";
        private const string AllMediaTypes = "*/*";
        private const string AllSubTypesOfType = "/*";
        private const string QualityParameter = "q=";
        private const float DefaultQuality = 1;

        public MediaTypeRange(string range)
        {
            // Spaces are removed everywhere before parsing, so "text/html; q=0.5" is read as
            // "text/html;q=0.5".
            Range = range.Replace(" ", string.Empty);
            Quality = DefaultQuality;

            Parse();
        }

        public string Range { get; private set; }
        public IEnumerable<MediaType> SupportedMediaTypes { get; private set; }
        public float Quality { get; private set; }
        public bool IsAllMediaTypes { get; private set; }
        public bool IsAllSubTypesOfType { get; private set; }
        
        private void Parse()
        {
            // Empty segments such as those from ";;" are dropped, and a range with no segments
            // leaves SupportedMediaTypes null.
            var parameters = Range.Split(new[] { ParameterDelimiter }, StringSplitOptions.RemoveEmptyEntries);
            int length = parameters.Length;

            if (length > 0)
            {
                SetSupportedMediaTypes(parameters[0]);

                if (length > 1)
                {
                    for (int i = 1; i < length; i++)
                    {
                        // If multiple parameters, we know that we'll only have the quality on one of our parameters
                        if (parameters[i].Contains(QualityParameter))
                        {
                            SetQuality(parameters[i]);
                            break;
                        }
                    }
                }
            }
        }

        private void SetSupportedMediaTypes(string range)
        {
            var mediaTypes = new List<MediaType>();

          if (String.Compare(range, AllMediaTypes, true) == 0)
          {
            IsAllMediaTypes = true;
          }
          else
          {
            string name;
            MediaType mediaType;

            if (range.EndsWith(AllSubTypesOfType))
            {
              IsAllSubTypesOfType = true;
              range = range.Replace(AllSubTypesOfType, string.Empty);

              foreach (MediaType value in Enum.GetValues(typeof(MediaType)))
              {
                if (MediaTypeNames.TryGetMediaType(value, out name) && name.StartsWith(range, StringComparison.InvariantCultureIgnoreCase))
                {
                  mediaTypes.Add(value);
                }
              }
            }
            else
            {
              if (!MediaTypeNames.TryGetMediaType(range, out mediaType))
              {
                // An unknown single type returns before the assignment, so SupportedMediaTypes
                // stays null rather than empty.
                return;
              }

              mediaTypes.Add(mediaType);
            }

          }

            SupportedMediaTypes = mediaTypes;
        }

        private void SetQuality(string range)
        {
            range = range.Replace(QualityParameter, string.Empty);
            float quality;

            // The invariant culture makes "0.5" parse the same under any locale, and an unparsable
            // value falls back to 1.
            if (!float.TryParse(range, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out quality))
            {
                Quality = DefaultQuality;
                return;
            }

            Quality = quality;
        }
    }
}
