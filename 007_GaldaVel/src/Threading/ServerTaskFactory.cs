using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace GaldaVel.Threading
{
	//these methods should replace all uses of Task.Factory.* in csharp code. This replacement ensures that all Task.StartNew() calls will continue
	//to take place on a Thread from the ASP .NET thread pool rather than the default behaviour of using the thread pool.
	//http://www.codeproject.com/Articles/480157/Understanding-Asynchronous-Programming
	public class ServerTaskFactory
	{
		/// <summary>
		/// Runs func synchronously on the calling thread and returns a task that is already
		/// complete. An exception from func is stored in the task instead of being thrown here.
		/// </summary>
		public static Task<TResult> Create<TResult>(Func<TResult> func)
		{
			var tcs = new TaskCompletionSource<TResult>();
			try
			{
				tcs.SetResult(func());
			}
			catch (Exception exc)
			{
				tcs.SetException(exc);
			}
			return tcs.Task;
		}

		/// <summary>
		/// Same as the generic overload; the task completes with a null result once the action has
		/// run.
		/// </summary>
		public static Task Create(Action func)
		{
			var tcs = new TaskCompletionSource<Object>();
			try
			{
				func();
				tcs.SetResult(null);
			}
			catch (Exception exc)
			{
				tcs.SetException(exc);
			}
			return tcs.Task;
		}
	}
}
