namespace GaldaVel.SData.Schemas
{
  ///<summary>
  /// Provides generic property access to underlying resource.
  ///</summary>
  public interface IResourcePropertyAccessor
  {
    ///<summary>
    /// Attempts to read the property called name in target into value. Expectation is
    /// that it will be read in as type expectedType - this might not be possible, and
    /// throw an exception. Returns true if successful.
    ///</summary>
    ///<param name="target">Target resource to read from</param>
    ///<param name="name">Name of property to read</param>
    ///<param name="expectedType">Expected return type of properties</param>
    ///<param name="value">Value read from resource</param>
    ///<returns>True if the value was read, false otherwise.</returns>
    bool TryGetValue(object target, string name, System.Type expectedType, out object value);

    ///<summary>
    /// Sets the property in target called name to value.
    ///</summary>
    ///<param name="target">Target resource to read into</param>
    ///<param name="name">Name of property to set</param>
    ///<param name="value">Value to set</param>
    void SetValue(object target, string name, object value);

    ///<summary>
    /// Returns the names of the properties on target
    ///</summary>
    ///<param name="target">Resource to list the property names of</param>
    ///<returns>A list of property names</returns>
    string[] GetPropertyNames(object target);
  }
}
