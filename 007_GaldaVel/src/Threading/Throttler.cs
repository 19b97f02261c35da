using GaldaVel.Collections;
using System;
using System.Threading;

namespace GaldaVel.Threading
{
	/// <summary>
	/// Limits calls to maxPerPeriod in any sliding window of periodMilliseconds by remembering the
	/// most recent call times.
	/// </summary>
	public class Throttler
	{
		const int DefaultTimePeriod = 1000;

		int _maxPerPeriod;
		int _periodMilliseconds;
		/// <summary>
		/// A few milliseconds of slack added to each period, so the next call does not land exactly
		/// on the period's boundary.
		/// </summary>
		int _tolleranceMilliseconds = 3;
		FixedSizeQueue<DateTime> _times;
		readonly object _sync = new object();

		/// <param name="maxPerPeriod">Number of calls allowed during each timeperiod. 0 = unlimited</param>
		/// <param name="periodMilliseconds">Time period length in Ms</param>
		/// <remarks>
		/// Useful for situations where multiple threads need to make rate sensitive requests to 3rd party systems
		/// i.e. eBay's GetItemTransaction() - 10 per second. Within a server the requests would have to be globally controlled.
		/// </remarks>
		public Throttler(int maxPerPeriod = 0, int periodMilliseconds = DefaultTimePeriod)
		{
			_maxPerPeriod = maxPerPeriod;
			_periodMilliseconds = periodMilliseconds;
			ResizeQueue(maxPerPeriod);
		}

		/// <summary>Locks the calling thread if we are attempting too many calls too fast</summary>
		public void WaitIfTooFast()
		{
			// Held across the check, the wait and the enqueue, so calls from all threads together keep the rate.
			lock (_sync)
			{
				// A limit of zero means unlimited, and in that case no time queue exists. Read under
				// the lock, as ResizeRate may drop the queue while this call waits for it.
				if (_maxPerPeriod == 0) return;

				DateTime now = DateTime.UtcNow;
				//if we are trying to make more calls than is allowed
				if (_times.Count >= _maxPerPeriod)
				{
					TimeSpan waitDuration = TimeSpan.Zero;
					DateTime oldestCallTime;

					//oldest call time
					if (_times.TryPeek(out oldestCallTime))
					{
						//when the next call is allowed
						DateTime nextAllowedCallTime = oldestCallTime.AddMilliseconds(_periodMilliseconds + _tolleranceMilliseconds);
						//if we need to wait before calling
						if (nextAllowedCallTime > now)
							waitDuration = nextAllowedCallTime - now;
					}
					else	//if there are no calls recorded yet
						waitDuration = new TimeSpan(0, 0, 0, 0, _periodMilliseconds);

					if (waitDuration > TimeSpan.Zero)
						Thread.Sleep(waitDuration);
				}

				// The time is taken after any sleep, so it records when the call actually went ahead.
				_times.Enqueue(DateTime.UtcNow);
			}
		}

		/// <summary>
		/// Use when the number of calls per period changes
		/// </summary>
		public void ResizeRate(int maxPerPeriod, int periodMilliseconds)
		{
			lock (_sync)
			{
				_maxPerPeriod = maxPerPeriod;
				_periodMilliseconds = periodMilliseconds;
				ResizeQueue(maxPerPeriod);
			}
		}

		/// <summary>
		/// A size of zero drops the queue; otherwise it is created or resized to hold newSize
		/// timestamps.
		/// </summary>
		void ResizeQueue(int newSize)
		{
			if (newSize == 0)
				_times = null;
			else if (_times == null)
				_times = new FixedSizeQueue<DateTime>(newSize);
			else
				_times.Resize(newSize);
		}
	}
}
