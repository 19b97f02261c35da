using System;

namespace GaldaVel.SData.SchemaProcessor
{
    /// <summary>
    /// A property of a built-in (<c>xs:</c>) type, with the CLR type that it maps to.
    /// </summary>
    public class XSPropertyDetails : PropertyDetails
    {
        public Type Type { get; internal set; }
    }
}
