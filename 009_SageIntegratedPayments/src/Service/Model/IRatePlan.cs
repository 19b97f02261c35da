/*
 * Settable rate plan record with a UUID, an external identifier, a name, a description and a
 * Deleted flag.
 */
using System;

namespace Sage.IntegratedPayments.Service.Model
{
    public interface IRatePlan
    {
        Guid UUID { get; set;}
        string ExternalId { get; set;}
        string Name { get; set;}
        string Description { get; set;}
        bool Deleted { get; set;}
    }
}
