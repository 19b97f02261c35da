/*
 * Defines the abstract metadata model that the JSON classes implement: a named Metadata base, and
 * PropertyMetadata, which exposes a property's type, capability flags, facets, relationship and
 * inverse.
 */
using System;

namespace GaldaVel.SData.Schemas
{
    public abstract class Metadata
    {
        public Metadata()
        {
        }

        public abstract string Name { get; }

        public override string ToString()
        {
            // A null Name gives an empty string rather than null.
            return Name ?? String.Empty;
        }
    }

    public abstract class PropertyMetadata : Metadata
    {
        public PropertyMetadata(TypeMetadata dataType)
        {
            DataType = dataType;
        }

        /// <summary>
        /// The protected setter lets a subclass replace the type after construction, which JSON
        /// reference resolution relies on.
        /// </summary>
        public TypeMetadata DataType { get; protected set; }
        public abstract bool CanPost { get; }
        public abstract bool CanPut { get; }
        public abstract bool CanPatch { get; }
        public abstract bool CanGet { get; }
        public abstract bool CanDelete { get; }
        public abstract bool CanSort { get; }
        public abstract bool CanFilter { get; }
        public abstract bool IsNillable { get; }
        public abstract bool IsUnsupported { get; }
        public abstract bool IsMandatory { get; }
        public abstract int TotalDigits { get; }
        public abstract int FractionDigits { get; }
        public abstract Int64? MinLength { get; }
        public abstract Int64? MaxLength { get; }
        public abstract string Format { get; }
        public abstract bool AllowHistorical { get; }
        public abstract decimal? MinValue { get; }
        public abstract decimal? MaxValue { get; }
        public abstract bool DateOnly { get; }
        public abstract RelationshipType Relationship { get; }
        public abstract PropertyMetadata Inverse { get; }
    }

}
