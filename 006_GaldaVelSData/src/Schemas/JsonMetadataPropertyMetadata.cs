/*
 * Holds one property read from a JSON metadata dictionary: its name, capability flags, facets, the
 * type it holds and an optional inverse property. The constructor reads each recognised $ key
 * once. The contract processor then resolves the property in two passes: ResolveReference swaps in
 * the root type for a reference property, and ResolveInverse pairs it with the property named by
 * $inverse. Relationship is computed lazily from DataType and then cached, so reading it before
 * references are resolved fixes it from the unresolved type.
 */
using System;
using System.Collections.Generic;
using GaldaVel.SData.Properties;

namespace GaldaVel.SData.Schemas
{
    public class JsonMetadataPropertyMetadata : PropertyMetadata
    {
        private JsonMetadataContractProcessor _contractProcessor;
        private Dictionary<string, object> _metadata;
        private string _name;
        private string _inverseName;
        private PropertyMetadata _inverseProperty;
        private bool _canSort;
        private bool _canFilter;
        private bool _canPost;
        private bool _canPut;
        private bool _canPatch;
        private bool _canDelete;
        private bool _isNillable;
        private bool _isMandatory;
        private Int64 _totalDigits;
        private Int64 _fractionDigits;
        private Int64? _minLength;
        private Int64? _maxLength;
        private string _format;
        private decimal? _minValue;
        private decimal? _maxValue;
        private bool _dateOnly;
        private string _referencePrototype;
        /// <summary>
        /// Unlike the other capability flags, get defaults to true. Any $capabilities string that
        /// lacks "get" turns it off.
        /// </summary>
        private bool _canGet = true;
        private bool _allowHistorical = true;
        /// <summary>
        /// Null until Relationship first computes it, or until ResolveInverse on the paired
        /// property sets it to Parent.
        /// </summary>
        private RelationshipType? _relationship = null;

        //synchronization
        private object _syncRoot = new Object();
        
        public JsonMetadataPropertyMetadata(   JsonMetadataContractProcessor contractProcessor, 
                                               JsonMetadataTypeMetadata dataType, 
                                               Dictionary<string, object> property)
            : base(dataType)
        {
            _contractProcessor = contractProcessor;
            _metadata = property;

            if (property.ContainsKey("$title"))
            {
                _name = (string)property["$title"];
            }

            // Capabilities come as one string, and each flag is a separate substring test. For
            // example, "sort filter get" gives sort, filter and get true, and post, put, patch,
            // delete and nillable false.
            if (property.ContainsKey("$capabilities"))
            {
                string capabilities = (string)property["$capabilities"];
                _canSort = FindCapability(capabilities, "sort");
                _canFilter = FindCapability(capabilities, "filter");
                _canPost = FindCapability(capabilities, "post");
                _canPut = FindCapability(capabilities, "put");
                _canPatch = FindCapability(capabilities, "patch");
                _canGet = FindCapability(capabilities, "get");
                _canDelete = FindCapability(capabilities, "delete");
                _isNillable = FindCapability(capabilities, "nillable");
            }

            // A reference property copies the prototype from the type built over the same
            // dictionary and registers itself with the processor. The processor later replaces
            // DataType with the root type whose Prototype equals that value.
            if (dataType.IsReferenceType)
            {
                _referencePrototype = dataType.ReferencePrototype;
                _contractProcessor.AddReference(this);
            }

            if (property.ContainsKey("$inverse"))
            {
                _inverseName = (string)property["$inverse"];
            }
            // These casts unbox directly, so $isMandatory must arrive as a boxed bool and the
            // digit and length keys as boxed 64-bit integers. Any other boxed type throws
            // InvalidCastException.
            if (property.ContainsKey("$isMandatory"))
            {
                _isMandatory = (bool)property["$isMandatory"];
            }
            if (property.ContainsKey("$totalDigits"))
            {
                _totalDigits = (Int64)property["$totalDigits"];
            }
            if (property.ContainsKey("$fractionDigits"))
            {
                _fractionDigits = (Int64)property["$fractionDigits"];
            }
            if (property.ContainsKey("$minLength"))
            {
                _minLength = (Int64)property["$minLength"];
            }
            if (property.ContainsKey("$maxLength"))
            {
                _maxLength = (Int64)property["$maxLength"];
            }
            if (property.ContainsKey("$format"))
            {
                _format = (string)property["$format"];
            }
            if (property.ContainsKey("$allowHistorical"))
            {
                _allowHistorical = (bool)property["$allowHistorical"];
            }
            // The bounds go through ToString and Decimal.Parse, so any boxed number or numeric
            // string is accepted; for example, 12.5 becomes 12.5m. The parse follows the current
            // culture.
            if (property.ContainsKey("$minValue"))
            {
                _minValue = Decimal.Parse(property["$minValue"].ToString());
            }
            if (property.ContainsKey("$maxValue"))
            {
                _maxValue = Decimal.Parse(property["$maxValue"].ToString());
            }
            if (property.ContainsKey("$dateOnly"))
            {
                _dateOnly = (bool)property["$dateOnly"];
            }
        }

        /// <summary>
        /// Is a capability found in the space delimited string?
        /// </summary>
        /// <param name="capabilities"></param>
        /// <param name="capability"></param>
        /// <returns></returns>
        public bool FindCapability(string capabilities, string capability)
        {
            bool result = false;

            // This is a substring search, not a split on spaces, so the result is true whenever
            // the name occurs anywhere in the string.
            if (capabilities.IndexOf(capability) != -1)
            {
                result = true;
            }
            return result;
        }

        #region Reference Resolution
        public string ReferencePrototype
        {            
            get
            {
                return _referencePrototype;
            }
        }


        /// <summary>
        /// Replaces the type that was built from the reference with the resolved root type. It is
        /// called by the contract processor's reference pass.
        /// </summary>
        public void ResolveReference(JsonMetadataTypeMetadata dataType)
        {
            this.DataType = dataType;
        }

        #endregion

        #region Inverse Resolution
        public string InverseName
        { 
            get
            {
                return _inverseName;
            }
        }

        /// <summary>
        /// Stores the partner property. When this side is a Child, the partner is marked Parent,
        /// which overwrites any relationship it had already cached.
        /// </summary>
        public void ResolveInverse(JsonMetadataPropertyMetadata property)
        {
            _inverseProperty = property;
            
            if (this.Relationship == RelationshipType.Child)
            {
                property._relationship = RelationshipType.Parent;
            }
            //since inverse becomes a relationship property, we set the parent

        }
        
        #endregion


        #region Overrides

        
        public override string Name
        {
            get 
            { 
                return _name;
            }
        }

        public override bool CanPost
        {
            get 
            {
                return _canPost; 
            }
        }

        public override bool CanPut
        {
            get 
            { 
                return _canPut;
            }
        }

        public override bool CanPatch
        {
            get 
            { 
                return _canPatch;
            }
        }

        public override bool CanGet
        {
            get 
            {
                return _canGet; 
            }
        }

        public override bool CanDelete
        {
            get 
            { 
                return _canDelete;
            }
        }

        public override bool CanSort
        {
            get
            {
                return this._canSort; 
            }
        }

        public override bool CanFilter
        {
            get 
            { 
                return this._canFilter;
            }
        }

        public override bool IsNillable
        {
            get 
            { 
                return this._isNillable;
            }
        }

        /// <summary>
        /// Every property read from JSON metadata reports itself as supported.
        /// </summary>
        public override bool IsUnsupported
        {
            get 
            {
                return false; 
            }
        }

        public override bool IsMandatory
        {
            get 
            { 
                return this._isMandatory;
            }
        }
        public override int TotalDigits
        {
            get 
            { 
                return (int)this._totalDigits;
            }
        }

        public override int FractionDigits
        {
            get 
            { 
                return (int)this._fractionDigits;
            }
        }

        public override RelationshipType Relationship
        {
            get
            {
                // Double-checked locking. The outer check skips the lock once a value is cached,
                // and the inner check stops two threads from both computing it.
                if ( ! _relationship.HasValue)
                {
                    lock(_syncRoot) 
                    {
                        if (! _relationship.HasValue)
                        {
                            // Link is the default. Only a collection whose member type is an
                            // embedded sdata/object becomes Child, so a single embedded object
                            // stays Link.
                            _relationship = RelationshipType.Link;

                            //if type is an embedded object or collection of embedded objects then mark as a child relationship
                            JsonMetadataTypeMetadata type = (JsonMetadataTypeMetadata) this.DataType;
                            // DataType must be a JsonMetadataTypeMetadata here; any other
                            // TypeMetadata would make the cast throw.
                            if (type.Usage == TypeUsage.Collection && type.CollectionMemberType.IsEmbeddedChild )
                            {
                                _relationship = RelationshipType.Child;
                            }
                        }
                    }
                }
                return (RelationshipType) _relationship;
            }
        } 

        /// <summary>
        /// Null until ResolveInverse runs, and it stays null for properties with no $inverse.
        /// </summary>
        public override PropertyMetadata Inverse
        {
            get
            {
                return _inverseProperty;
            }
        }

        public override Int64? MinLength 
        { 
            get
            {
                return _minLength;
            }
        }
        public override Int64? MaxLength 
        {
            get
            {
                return _maxLength;
            }
        }
        public override string Format 
        {
            get
            {
                return _format;
            }
        }
        public override bool AllowHistorical 
        {
            get
            {
                return _allowHistorical;
            }
        }
        public override decimal? MinValue 
        {
            get
            {
                return _minValue;
            }
        }
        public override decimal? MaxValue 
        { 
            get
            {
                return _maxValue;
            }
        }
        public override bool DateOnly 
        { 
            get
            {
                return _dateOnly;
            }
        }


        #endregion
    }
}
