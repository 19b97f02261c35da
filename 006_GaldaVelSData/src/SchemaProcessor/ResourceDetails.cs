namespace GaldaVel.SData.SchemaProcessor
{
    /// <summary>
    /// A resource kind: a global element with <c>sme:role="resourceKind"</c>, its type, names and the operations
    /// that it allows.
    /// </summary>
    public class ResourceDetails
    {
        public SchemaTypeDetails TypeDetails { get; internal set; }

        public string Name { get; internal set; }

        public string PluralName { get; internal set; }

        public bool CanGet { get; internal set; }

        public bool CanPost { get; internal set; }

        public bool CanPut { get; internal set; }

        public bool CanPatch { get; internal set; }

        public bool CanDelete { get; internal set; }
    }
}
