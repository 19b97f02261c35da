/*
 * Abstract type description used by the schema code. Two instances are equal when their Names
 * match, so distinct objects with the same Name compare equal.
 */
using System;

namespace GaldaVel.SData.Schemas
{
    public abstract class TypeMetadata : Metadata
    {
        public TypeMetadata()
        {
            
        }

        public abstract TypeUsage Usage { get; }
        public abstract TypeMetadata CollectionMemberType { get; }
        public abstract TypeMetadata BaseType { get; }
        public abstract Type RuntimeType { get; }

        public abstract string RootCollectionName { get; }
        public abstract string StorageCollectionName { get; }

        public abstract bool CanPost { get; }
        public abstract bool CanPut { get; }
        public abstract bool CanPatch { get; }
        public abstract bool CanGet { get; }
        public abstract bool CanDelete { get; }
        public abstract bool IsEmbeddedChild { get; }

        public abstract PropertyMetadata[] GetProperties();
        public abstract PropertyMetadata GetProperty(string name);
        public abstract EnumItemMetadata[] GetEnumValues();

        public override bool Equals(object obj)
        {
            TypeMetadata type = obj as TypeMetadata;
            if( type == null )
            {
                return false; 
            }
            // Equality ignores usage, properties and runtime type and compares only Name,
            // ordinally and case-sensitively.
            return this.Name.Equals(type.Name);
        }

        public override int GetHashCode()
        {
            // With a null or empty Name, the identity hash is used. Otherwise the Name's hash is
            // used, so named types that are Equal also hash alike.
            if (string.IsNullOrEmpty(this.Name))
            {
                return base.GetHashCode();
            }
            else
            {
                return this.Name.GetHashCode();
            }
        }
    }
}
