namespace GaldaVel.SData.SchemaProcessor
{
    /// <summary>
    /// How a property relates its resource to another (<c>sme:relationship</c>).
    /// </summary>
    public enum RelationshipType
    {
        None,
        Parent,
        Child,
        Association,
        Composition,
    }
}
