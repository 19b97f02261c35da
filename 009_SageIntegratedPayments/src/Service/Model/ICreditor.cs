/*
 * Extends the same-named Model creditor, fully qualified to avoid the name clash, adding resource
 * metadata, status, note, tags, type and a CreditorChecksum method.
 */
using System;
using Sage.IntegratedPayments.Model;
using System.Security.Cryptography;

namespace Sage.IntegratedPayments.Service.Model
{
    public interface ICreditor:Sage.IntegratedPayments.Model.ICreditor,IResourceObject
    {
        string CRN { get; }
        CreditorStatus Status { get; }
        INote Note { get; }
        string Tags { get; }
        string CreditorChecksum();
        CreditorType Type { get; }
    }
}
