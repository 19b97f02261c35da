/*
 * Provides a non-blocking monitor guard and a bundle of state for status updates of payments,
 * creditors and a rate card. TryLock tries once to take an object's monitor and, when disposed,
 * releases it only if that attempt succeeded, so a using block can skip work when another thread
 * holds the lock. StatusUpdateSharedParams carries flags, watermarks, header strings and keyed
 * collections. StatusUpdateTask holds a reference to one such instance, so changes made through
 * either are seen by both.
 */
using System;
using System.Collections.Generic;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Threading;
using Sage.IntegratedPayments.Service;
using Sage.IntegratedPayments.Service.Model;

namespace Sage.SIPS.Integration
{
  [NativeCppClass]
  [StructLayout(LayoutKind.Sequential, Size = 8)]
  internal struct SIPSWrapper
  {
    [StructLayout(LayoutKind.Sequential, Size = 20)]
    [NativeCppClass]
    internal struct SIPSWrapperImpl
    {
      public class TryLock : IDisposable
      {
        private object m_o;

        private bool m_locked;

        public TryLock(object o)
        {
          m_o = o;
          m_locked = false;
          try
          {
            // TryEnter returns at once instead of blocking; if it throws, m_locked stays false, so
            // Dispose will not call Exit.
            m_locked = Monitor.TryEnter(m_o);
          }
          catch (Exception e)
          {
          }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsLocked()
        {
          return m_locked;
        }

        /// <summary>
        /// Monitor.Wait and Pulse need the calling thread to own the monitor, so check IsLocked
        /// first, since a failed TryEnter leaves it unowned.
        /// </summary>
        public void Wait()
        {
          Monitor.Wait(m_o);
        }

        public void Pulse()
        {
          Monitor.Pulse(m_o);
        }

        private void dtor()
        {
          // Exit only when the constructor acquired the lock, because exiting a monitor the thread
          // does not own throws.
          if (m_locked)
          {
            try
            {
              Monitor.Exit(m_o);
            }
            catch (Exception e)
            {
            }
          }
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
          if (A_0)
          {
            dtor();
          }
        }

        public void Dispose()
        {
          Dispose(true);
          GC.SuppressFinalize(this);
        }
      }

      public class StatusUpdateSharedParams
      {
        public SIPSAuthenticationProvider m_authenticationProvider;

        public Dictionary<string, CreditTransferTransaction> m_transactions;

        public Dictionary<string, Creditor> m_creditors;

        public Dictionary<string, CreditTransferTransaction> m_nsTransactions;

        public bool m_doUpdatePayments;

        public bool m_doUpdateCreditors;

        public bool m_doUpdateRateCard;

        public bool m_doSubmitPayments;

        public string m_oldPaymentsWatermark;

        public string m_newPaymentsWatermark;

        public string m_oldCreditorsWatermark;

        public string m_newCreditorsWatermark;

        public string m_guid;

        public string m_authorisationHeader;

        public string m_applicationIdentifier;

        public ICurrentRateCard m_rates;

        /// <summary>
        /// Flags start false and the three dictionaries start empty, while watermarks, header
        /// strings, provider and rates stay null until the caller sets them.
        /// </summary>
        public StatusUpdateSharedParams()
        {
          m_doUpdatePayments = false;
          m_doUpdateCreditors = false;
          m_doUpdateRateCard = false;
          m_doSubmitPayments = false;
          m_transactions = new Dictionary<string, CreditTransferTransaction>();
          m_creditors = new Dictionary<string, Creditor>();
          m_nsTransactions = new Dictionary<string, CreditTransferTransaction>();
        }
      }

      public class StatusUpdateTask
      {
        private SIPSWrapperImpl.StatusUpdateSharedParams m_sharedParams;

        public StatusUpdateTask(SIPSWrapperImpl.StatusUpdateSharedParams p)
        {
          m_sharedParams = p;
        }
      }
    }
  }
}
