/*
 * Base for sources of registered services: a subclass supplies the list, and every enumeration of
 * the reader returns that same cached list.
 */
namespace GaldaVel.ServiceManager
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using GaldaVel.ComponentModel;

    public abstract class RegisteredServiceReader : IRegisteredComponentsReader
    {
        private Lazy<List<IRegisteredService>> _oServices;

        public RegisteredServiceReader()
        {
            // The Lazy defers OnGetRegisteredServices until the first enumeration and, in its
            // default thread-safe mode, runs it only once; the list is not reloaded afterwards.
            this._oServices = new Lazy<List<IRegisteredService>>(() => this.OnGetRegisteredServices());
        }

        protected abstract List<IRegisteredService> OnGetRegisteredServices();

        public event EventHandler ContentChanged;

        protected virtual void OnContentChanged(EventArgs e)
        {
            if (this.ContentChanged != null)
            {
                this.ContentChanged(this, e);
            }
        }

        public IEnumerator<IRegisteredComponent> GetEnumerator()
        {
            return this.GetSafeRegisteredServices().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetSafeRegisteredServices().GetEnumerator();
        }

        private List<IRegisteredService> GetSafeRegisteredServices()
        {
            return _oServices.Value;
        }
    }
}
