/*
 * Adds an ETag, Updated and Published times and a UUID, all read-only, to IUniqueObject.
 */
using System;
using Sage.IntegratedPayments.Model;

namespace Sage.IntegratedPayments.Service.Model
{
    public interface IResourceObject:IUniqueObject
    {
        string ETag { get; }
        DateTime Updated { get; }
        DateTime Published { get; }
        Guid UUID { get; }
    }
}
