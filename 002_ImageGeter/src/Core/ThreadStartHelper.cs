/*
 * Wraps a thread body so that any exception escaping it is written to the error log instead of
 * going unhandled.
 */
using System;
using System.Threading;

namespace Core
{
	static class ThreadStartHelper
	{
		public static ThreadStart WrapStart(ThreadStart threadStart)
		{
			return delegate
			{
				try
				{
					threadStart();
				}
				catch (Exception e)
				{
					ErrorLogger.LogError(e);
				}
			};
		}
	}
}
