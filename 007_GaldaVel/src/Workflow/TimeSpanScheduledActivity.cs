using System;
using System.Linq;

namespace GaldaVel.Workflow
{
	public class TimeSpanScheduledActivity : ScheduledActivity
	{
		public static Guid TimeSpanScheduledActivityIdentifier = new Guid("01094DA1-DE70-452F-A910-A84CDB908489");

		public TimeSpanScheduledActivity(Activity activity, TimeSpan from, TimeSpan to) : base(TimeSpanScheduledActivityIdentifier, activity)
		{
			From = from;
			To = to;
		}

		/// <summary>
		/// The argument is ignored; MinValue and MaxValue bounds make CanRun always return false.
		/// </summary>
		public TimeSpanScheduledActivity(TimeSpan timeSpan) : this(null, TimeSpan.MinValue, TimeSpan.MaxValue)
		{
		}

		protected TimeSpanScheduledActivity(Guid id, Activity activity, TimeSpan from, TimeSpan to) : base(id, activity)
		{
			From = from;
			To = to;
		}

		protected TimeSpanScheduledActivity(Guid id) : this(id, null, TimeSpan.MinValue, TimeSpan.MaxValue)
		{
		}

		public TimeSpan From
		{
			get;
			set;
		}

		public TimeSpan To
		{
			get;
			set;
		}

		protected override bool CanRun(DateTime date)
		{
			//Need a valid range here, not just a started after X time with to equalling MinValue for a condition to be valid
			if (From == TimeSpan.MinValue || To == TimeSpan.MinValue || From == TimeSpan.MaxValue || To == TimeSpan.MaxValue)
				return false;

			// Only the time of day is compared, and only hours and minutes of it; seconds do not
			// count.
			TimeSpan _date = new TimeSpan(date.Hour, date.Minute, date.Second);
			
			//Ensure our check is safe even if From Time is Greater than To Time (To goes over midnight so requires two time checks with an OR)
			if (From > To || To.Days > From.Days)
			{
				if (((_date.Hours > From.Hours) || ((_date.Hours == From.Hours) && (_date.Minutes >= From.Minutes))) ||
					((_date.Hours < To.Hours) || ((_date.Hours == To.Hours) && (_date.Minutes < To.Minutes))))
					return true;
			}
			else
			{
				// A normal window is half open: From 08:00 and To 17:00 allows 08:00 up to 16:59.
				if (((_date.Hours > From.Hours) || ((_date.Hours == From.Hours) && (_date.Minutes >= From.Minutes))) &&
					((_date.Hours < To.Hours) || ((_date.Hours == To.Hours) && (_date.Minutes < To.Minutes))))
					return true;
			}
			
			return false;
		}
	}
}
