// Stand-in for Enterprise Library Validation's ValidationResult (Microsoft.Practices.EnterpriseLibrary.Validation).
namespace Microsoft.Practices.EnterpriseLibrary.Validation
{
    /// <summary>
    /// One broken rule: its message, the object validated, the key and the validator's tag.
    /// </summary>
    public class ValidationResult
    {
        public ValidationResult(string message, object target, string key, string tag)
        {
            this.Message = message;
            this.Target = target;
            this.Key = key;
            this.Tag = tag;
        }

        public string Message { get; private set; }

        public object Target { get; private set; }

        public string Key { get; private set; }

        public string Tag { get; private set; }
    }
}
