/*
 * Persistent note linked to a parent through ParentID and serialized as a data contract. The
 * explicit IResourceObject and IUniqueObject members return the PersistentObject base values.
 */
using System;
using System.Runtime.Serialization;
using GaldaVel;
using GaldaVel.SData;
using Sage.IntegratedPayments.Model;
using Sage.IntegratedPayments.Service.Model;

namespace Sage.IntegratedPayments.Service
{
    [DataContract]
    [SMECollection("noteItems")]
    public class Note : PersistentObject, INote, IResourceObject, IUniqueObject
    {
        /// <summary>
        /// Serialized under the member name Note rather than Text, so renaming either one changes
        /// the wire format.
        /// </summary>
        [DataMember(Name="Note")]
        public string Text { get; set; }

        [DataMember]
        public Guid ParentID { get; set; }

        #region Explicit members

        string IResourceObject.ETag
        {
            get { return base.ETag; }
        }

        System.DateTime IResourceObject.Updated
        {
            get { return base.Updated; }
        }

        System.DateTime IResourceObject.Published
        {
            get { return base.Published; }
        }

        System.Guid IResourceObject.UUID
        {
            get { return base.UUID; }
        }

        System.Guid IUniqueObject.UUID
        {
            get { return base.UUID; }
        }
        #endregion
    }
}
