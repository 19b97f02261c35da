using System;
using System.Linq;

namespace GaldaVel.SData
{
  public static class PayloadExtensions
  {
    /// <summary>
    /// The property is looked up on the static type TPayload, not the runtime type, so members only
    /// on a derived class are not found. A null payload or missing name yields the default value; a
    /// property of another type throws on the cast.
    /// </summary>
    public static TPropertyType GetPropertyValue<TPayload, TPropertyType>(this TPayload payload, string propertyName)
    {
      // Short circuit if the payload is null
      if (payload == null)
        return default(TPropertyType);
      
      // Get the type of the payload
      Type type = typeof(TPayload);
      
      // Get the property from the type
      System.Reflection.PropertyInfo propertyInfo = type.GetProperty(propertyName);
      
      // Short circuit if the property was not found
      if (propertyInfo == null)
        return default(TPropertyType);
      
      // Return the value of the property
      return (TPropertyType) propertyInfo.GetValue(payload, null);
    }
    
    /// <summary>
    /// A null payload or missing property is ignored silently. The lookup uses the static type
    /// TPayload, as in GetPropertyValue.
    /// </summary>
    public static void SetPropertyValue<TPayload, TPropertyType>(this TPayload payload, string propertyName, TPropertyType value)
    {
      // Short circuit if the payload is null
      if (payload == null)
        return;
        
      // Get the type of the payload
      Type type = typeof(TPayload);
      
      // Get the property from the type
      System.Reflection.PropertyInfo propertyInfo = type.GetProperty(propertyName);
      
      // Short circuit if the property was not found
      if (propertyInfo == null)
        return;
        
      // Set the value of the property
      propertyInfo.SetValue(payload, value, null);
    }
  }
}
