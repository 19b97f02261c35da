/*
 * Marker attribute: HashExtensions includes the public properties that carry it in the hash text.
 */
using System;

namespace Sage.IntegratedPayments.Model.Security.Hashing
{
    public class HashableAttribute : Attribute
    {
    }
}
