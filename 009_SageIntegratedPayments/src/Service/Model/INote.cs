/*
 * Resource holding settable text and the Guid of its parent object.
 */
using System;
using Sage.IntegratedPayments.Model;

namespace Sage.IntegratedPayments.Service.Model
{
    public interface INote:IResourceObject
    {
        string Text { get; set; }
        Guid ParentID { get; set; }
    }
}
