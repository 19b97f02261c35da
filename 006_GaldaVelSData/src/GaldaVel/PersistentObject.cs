/*
 * Base entry type holding the shared metadata (update and publish times, ETag, a NamedValue
 * property array and a UUID), mapped to an Atom entry in XML and to $-named members in JSON. Each
 * ShouldSerialize method follows the XmlSerializer naming pattern, so an unset value (MinValue,
 * null or Guid.Empty) is left out of the XML. StorageFields and PropertyNames give the
 * underscore-prefixed storage keys and the CLR property names for four of these members.
 */
using System;
using System.Xml.Serialization;
using System.Xml;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace GaldaVel
{
  /// <summary>
  /// The base class for all serializable objects
  /// </summary>
  [Guid("F707D460-06FF-426B-AD70-2130203C4DB0")]
  [ComVisible(true)]
  [XmlRootAttribute(ElementName = SData.Common.ATOM.EntryName, Namespace = SData.Common.ATOM.Namespace)]
  [DataContractAttribute(Name = SData.Common.ATOM.EntryName, Namespace = SData.Common.ATOM.Namespace)]
  public class PersistentObject
  {
    /// <summary>
    /// Chains to the copy constructor with null, so a new object starts with an empty UUID and
    /// Updated at DateTime.MinValue.
    /// </summary>
    protected PersistentObject() : this(null)
    {
    }

    public PersistentObject(PersistentObject source)
    {
      if (source == null)
      {
        this.UUID = Guid.Empty;
        this.Updated = DateTime.MinValue;
      }
      else
      {
          this.Updated = source.Updated;
          this.ETag = source.ETag;

          if (source.Properties != null)
          {
              // Array.Clone gives a new array holding the same elements, so adding or replacing
              // entries on one object leaves the other's array unchanged.
              this.Properties = (NamedValue[])source.Properties.Clone();
          }

          this.UUID = source.UUID;
      }
    }  

    [XmlElement(SData.Common.ATOM.UpdatedName)]
    [DataMember(Name = SData.Common.JSON.UpdatedName)]
    public DateTime Updated { get; set; }
    public bool ShouldSerializeUpdated()
    {
      return this.Updated != DateTime.MinValue;
    }

    [XmlElement(SData.Common.ATOM.PublishedName)]
    [DataMember(Name = SData.Common.JSON.PublishedName)]
    public DateTime Published { get; set; }
    public bool ShouldSerializePublished()
    {
      return this.Published != DateTime.MinValue;
    }

    [DataMember(Name = SData.Common.JSON.ETagName)]
    [XmlElement(SData.Common.ATOM.ETagName, Namespace = SData.Common.HTTP.Namespace)]
    [DefaultValue(null)]
    public string ETag { get; set; }

    [XmlElement(SData.Common.ATOM.PropertiesName)]
    [DataMember(Name = SData.Common.JSON.PropertiesName)]
    [DefaultValue(null)]
    public NamedValue[] Properties { get; set; }
    public bool ShouldSerializeProperties()
    {
      return this.Properties != null;
    }

    [XmlAttribute(SData.Common.ATOM.UUIDName, Namespace = SData.Common.SData.Namespace)]
    [DataMember(Name = SData.Common.JSON.UUIDName)]
    public Guid UUID { get; set; }
    public bool ShouldSerializeUUID()
    {
      return this.UUID != Guid.Empty;
    }

    public class StorageFields
    {
      /// <summary>
      /// All four keys start with an underscore, so NamedValueExtensions.IsInternal treats them as
      /// internal and its conversions leave them out.
      /// </summary>
      public const string UpdatedName = "_updated";
      public const string ETagName = "_etag";
      public const string PropertiesName = "_properties";
      public const string UUIDName = "_uuid";  
    }

    public class PropertyNames
    {
      public const string UpdatedName = "Updated";
      public const string ETagName = "ETag";
      public const string PropertiesName = "Properties";
      public const string UUIDName = "UUID";
    } 
  }
}
