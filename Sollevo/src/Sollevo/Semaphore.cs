/*
 * Counting semaphore built from a ManualResetEvent that is signaled while the count is positive.
 * WaitOne waits on the event and then takes a unit under the lock, and waits again if another
 * thread took the last unit first. Release adds units and SetCount overwrites the count.
 */
using System.Threading;

namespace Sollevo
{
	public class Semaphore
	{
		private ManualResetEvent ev;
		private int cnt;
		public Semaphore(int init)
		{
			ev = new ManualResetEvent(true);
			cnt = init;
			if(cnt > 0)
				ev.Set();
			else
				ev.Reset();
		}

		public void WaitOne()
		{
			while(true)
			{
				ev.WaitOne();
				lock(this)
				{
					if(cnt > 1)
					{
						cnt--;
						break;
					}
					else
						if(cnt == 1)
						{
							cnt--;
							ev.Reset();
							break;
						}
				}
			}
		}

		/// <summary>
		/// Takes a unit if one is free, and returns at once otherwise.
		/// </summary>
		public void WaitOneNB()
		{
			if(cnt == 0)
				return;
			lock(this)
			{
				if(cnt > 1)
				{
					cnt--;
					return;
				}
				else
					if(cnt == 1)
					{
						cnt--;
						ev.Reset();
						return;
					}
			}
		}
				
		public void Release(int c)
		{
			lock(this)
			{
				cnt += c;
				if(cnt > 0)
					ev.Set();
				else
					ev.Reset();
			}
		}

		public void Release()
		{
			Release(1);
		}
				
		public void SetCount(int c)
		{
			lock(this)
			{
				cnt = c;
				if(cnt > 0)
					ev.Set();
				else
					ev.Reset();
			}
		}

		public void ResetReaders()
		{
			Release();
		}
	}
}
