/*
 * Measures elapsed milliseconds with the platform's high-resolution performance counter. Start
 * records a counter value, and Stop returns the difference divided by the counter frequency per
 * millisecond.
 */
using System;

namespace Sollevo.Timing
{
	internal class Timer
	{
		[System.Runtime.InteropServices.DllImport("coredll.dll")]
		private static extern int QueryPerformanceCounter(ref long perfCounter);
		
		[System.Runtime.InteropServices.DllImport("coredll.dll")]
		private static extern int QueryPerformanceFrequency(ref long frequency);

		private static long m_frequency;
		private long m_start;

		/// <summary>
		/// Runs once before first use, so a failure here surfaces to callers as a
		/// TypeInitializationException.
		/// </summary>
		static Timer()
		{
			if (QueryPerformanceFrequency(ref m_frequency) == 0)
			{
				// Timer not supported!
				throw new ApplicationException();
			}

			// After this division, one unit is the number of ticks in a millisecond: a 3,579,545
			// Hz counter gives 3579, so 35,790 ticks become 10 ms.
			m_frequency /= 1000; // seconds -> milliseconds
		}

		public void Start()
		{
			if (QueryPerformanceCounter(ref m_start) == 0)
			{
				// Timer not supported!
				throw new ApplicationException();
			}
		}

		public long Stop()
		{
			long stop = 0;

			if (QueryPerformanceCounter(ref stop) == 0)
			{
				// Timer not supported!
				throw new ApplicationException();
			}

			// Integer division truncates, so partial milliseconds are dropped.
			return (stop - m_start) / m_frequency;
		}
	}
}
