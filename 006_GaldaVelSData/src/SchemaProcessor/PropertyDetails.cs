/*
 * Holds what SchemaProcessor reads for one element of a complex type. The operation flags come
 * from sme: attributes and are true only for an explicit true, except AllowHistorical, which is
 * true unless the attribute says false. The class also holds digit, length and value limits and
 * the relationship kind. The setters are internal, so values come only from the schema reader.
 */
namespace GaldaVel.SData.SchemaProcessor
{
    /// <summary>
    /// A property of a complex type: an element of its particle, with what its <c>sme:</c> attributes say.
    /// </summary>
    public class PropertyDetails
    {
        public string Name { get; internal set; }

        public SchemaTypeDetails TypeDetails { get; internal set; }

        public bool CanGet { get; internal set; }

        public bool CanPost { get; internal set; }

        public bool CanPut { get; internal set; }

        public bool CanPatch { get; internal set; }

        public bool CanDelete { get; internal set; }

        public bool CanFilter { get; internal set; }

        public bool CanSort { get; internal set; }

        public bool Nillable { get; internal set; }

        public bool Unsupported { get; internal set; }

        public bool IsMandatory { get; internal set; }

        public bool AllowHistorical { get; internal set; }

        public bool DateOnly { get; internal set; }

        /// <summary>
        /// TotalDigits and FractionDigits are 0 when their attribute is absent, unlike the length
        /// and value limits, which stay null.
        /// </summary>
        public int TotalDigits { get; internal set; }

        public int FractionDigits { get; internal set; }

        public int? MinLength { get; internal set; }

        public int? MaxLength { get; internal set; }

        public decimal? MinValue { get; internal set; }

        public decimal? MaxValue { get; internal set; }

        public string Format { get; internal set; }

        public string Inverse { get; internal set; }

        /// <summary>
        /// None when the relationship attribute is missing or names no member.
        /// </summary>
        public RelationshipType Relationship { get; internal set; }
    }
}
