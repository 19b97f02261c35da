using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GaldaVel.Runtime;

namespace GaldaVel.ComponentModel
{
    /// <summary>
    /// The registrations of a reader, read on first use and again on each <see cref="Refresh"/> or change of the
    /// reader, and found by type name.
    /// </summary>
    public class RegisteredComponents : SerializableObject, IRegisteredComponents
    {
        private readonly object _oLock = new object();
        private IRegisteredComponentsReader _oReader;
        private List<IRegisteredComponent> _oComponents;

        public RegisteredComponents(IRegisteredComponentsReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException(nameof(reader));

            _oReader = reader;
            _oReader.ContentChanged += Reader_ContentChanged;
        }

        public event EventHandler ContentChanged;

        /// <summary>
        /// The first registration, in the reader's order, whose assembly qualified name or one of whose implemented
        /// types is <paramref name="type"/> (ignoring case); null if there is none.
        /// </summary>
        public IRegisteredComponent this[string type]
        {
            get
            {
                return GetComponents().FirstOrDefault(c =>
                    String.Equals(c.AssemblyQualifiedName, type, StringComparison.OrdinalIgnoreCase)
                    || (c.Implements != null && c.Implements.Any(i => String.Equals(i, type, StringComparison.OrdinalIgnoreCase))));
            }
        }

        /// <summary>
        /// Reads the registrations of the reader again.
        /// </summary>
        public void Refresh()
        {
            lock (_oLock)
            {
                _oComponents = _oReader == null ? new List<IRegisteredComponent>() : _oReader.ToList();
            }
        }

        public IEnumerator<IRegisteredComponent> GetEnumerator()
        {
            return GetComponents().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _oReader != null)
            {
                _oReader.ContentChanged -= Reader_ContentChanged;
                _oReader = null;
            }

            base.Dispose(disposing);
        }

        private List<IRegisteredComponent> GetComponents()
        {
            lock (_oLock)
            {
                if (_oComponents == null)
                    Refresh();

                return _oComponents;
            }
        }

        private void Reader_ContentChanged(object sender, EventArgs e)
        {
            Refresh();

            var handler = ContentChanged;
            if (handler != null)
                handler(this, e);
        }
    }
}
