/*
 * Carries the verb, target object and metadata for one validation step. It also holds two flags:
 * AllowReferences, false by default, lets a bare reference skip the deep checks, and
 * CheckVerbIsAllowed, true on creation, requests the verb check.
 */
namespace GaldaVel.SData.Schemas
{
    /// <summary>
    /// All contextual information that is needed to validate a resource.
    /// </summary>
    public class ResourceValidatorContext
    {
        public ResourceValidatorContext(RequestVerb requestVerb, object target, TypeMetadata typeMetadata, bool allowReferences = false)
        {
            this.RequestVerb = requestVerb;
            this.Target = target;
            this.TypeMetadata = typeMetadata;
            this.AllowReferences = allowReferences;
            this.CheckVerbIsAllowed = true;
        }

        public RequestVerb RequestVerb { get; set; }

        public object Target { get; set; }

        public TypeMetadata TypeMetadata { get; set; }

        public bool AllowReferences { get; set; }

        public bool CheckVerbIsAllowed { get; set; }
    }
}
