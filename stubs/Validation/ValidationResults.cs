// Stand-in for Enterprise Library Validation's ValidationResults (Microsoft.Practices.EnterpriseLibrary.Validation).
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Practices.EnterpriseLibrary.Validation
{
    /// <summary>
    /// The broken rules a validation found; valid when there are none.
    /// </summary>
    public class ValidationResults : IEnumerable<ValidationResult>
    {
        private readonly List<ValidationResult> _results = new List<ValidationResult>();

        public bool IsValid
        {
            get { return this._results.Count == 0; }
        }

        public int Count
        {
            get { return this._results.Count; }
        }

        public void AddResult(ValidationResult result)
        {
            this._results.Add(result);
        }

        public IEnumerator<ValidationResult> GetEnumerator()
        {
            return this._results.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
