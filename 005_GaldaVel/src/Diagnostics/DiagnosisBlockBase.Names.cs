/*
 * Adds constructors taking a fixed name, each wrapping it in a lambda that returns it and passing
 * that, with an optional default category or LogWriter, to the constructor taking the name as a
 * delegate.
 */
using System;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace GaldaVel.Diagnostics
{
    public abstract partial class DiagnosisBlockBase
    {
        protected DiagnosisBlockBase(string name)
            : this(() => name, null, null)
        {
        }

        protected DiagnosisBlockBase(string name, string defaultCategory)
            : this(() => name, defaultCategory, null)
        {
        }

        protected DiagnosisBlockBase(string name, LogWriter logWriter)
            : this(() => name, null, logWriter)
        {
        }
    }
}
