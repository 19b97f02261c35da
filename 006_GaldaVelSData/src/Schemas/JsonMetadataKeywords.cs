/*
 * Holds the literal key and value strings of the JSON metadata format as named constants, so other
 * code in this assembly can refer to them by name instead of repeating the text. The class has no
 * state and no methods. Each member is a const string, so its value is copied into every place
 * that uses it when that code is compiled.
 */
using System;
using System.Collections.Generic;

namespace GaldaVel.SData.Schemas
{
    internal static class JsonMetadataKeywords
    {
        /// <summary>
        /// The dollar sign is part of each string, so "$title" and "title" are different strings.
        /// </summary>
        public const string Title = "$title";
        public const string BaseUrl = "$baseUrl";
        public const string Resources = "$resources";
        public const string Url = "$url";
        public const string Prototype = "$prototype";
        public const string Prototypes = "$prototypes";
        public const string Links = "$links";
        public const string Properties = "$properties";
        public const string Type = "$type";
        public const string Item = "$item";
        public const string Capabilities = "$capabilities";
        public const string Method = "$method";
        public const string Inverse = "$inverse";
        public const string IsMandatory = "$isMandatory";
        public const string TotalDigits = "$totalDigits";
        public const string FractionDigits = "$fractionDigits";
        public const string ResourceKind = "$resourceKind";
        public const string Id = "$id";
        /// <summary>
        /// Unlike the keys above, this value has no dollar sign. Several later values also lack
        /// one, so copy each string exactly rather than following a pattern.
        /// </summary>
        public const string Default = "default";
        public const string Uuid = "$uuid";
        public const string List = "list";
        /// <summary>
        /// List and ListMetaType differ only by the leading dollar sign, so swapping them would
        /// silently change which string is used.
        /// </summary>
        public const string ListMetaType = "$list";
        public const string Enum = "$enum";
        public const string Value = "$value";
        public const string MaxLength = "$maxLength";
        public const string MinLength = "$minLength";
        public const string Format = "$format";
        public const string AllowHistorical = "$allowHistorical";
        public const string MinValue = "$minValue";
        public const string MaxValue = "$maxValue";
        public const string DateOnly = "$dateOnly";
        public const string LinkCreate = "$create";
        public const string LinkDelete = "$delete";
        public const string LinkUpdateFull = "$updatefull";
        public const string LinkDetails = "$details";
        public const string Filter = "filter";
        public const string Sort = "sort";
        public const string Post = "post";
        public const string Put = "put";
        public const string Patch = "patch";
        public const string Get = "get";
        public const string Delete = "delete";
        public const string Nillable = "nillable";
        /// <summary>
        /// These upper-case verbs are separate from the lower-case ones above, and a case-sensitive
        /// comparison treats "get" and "GET" as unequal.
        /// </summary>
        public const string MethodPOST = "POST";
        public const string MethodPUT = "PUT";
        public const string MethodPATCH = "PATCH";
        public const string MethodGET = "GET";
        public const string MethodDELETE = "DELETE";
        /// <summary>
        /// These four values share the "sdata/" prefix followed by a lower-case word.
        /// </summary>
        public const string SDataArray = "sdata/array";
        public const string SDataObject = "sdata/object";
        public const string SDataReference = "sdata/reference";
        public const string SDataChoice = "sdata/choice";
    }
}
