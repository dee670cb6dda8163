/*
 * Counting semaphore made from a counter and a ManualResetEvent that stays signaled while the
 * count is above zero. Waiters block on the event, then claim a unit under the lock, and retry if
 * another thread took the last unit first. WaitOneNB takes a unit only if one is free. Release and
 * SetCount raise or overwrite the count.
 */
using System.Threading;


namespace Sollevo
{
    internal class Semaphore
    {
        private ManualResetEvent ev;
        private int cnt;

        internal Semaphore(int init)
        {
            ev = new ManualResetEvent(true);
            cnt = init;
            if (cnt > 0)
                ev.Set();
            else 
                ev.Reset();
        }


        internal void WaitOne()
        {
            while (true)
            {
                // Several threads can wake on one Set. With count 1 and two waiters, the first
                // takes the unit and resets the event, and the second sees 0 and waits again.
                ev.WaitOne();
                lock (this)
                {
                    if (cnt > 1)
                    {
                        cnt--;
                        break;
                    }
                    if (cnt == 1)
                    {
                        cnt--;
                        ev.Reset();
                        break;
                    }
                }
            }
        }

        internal void WaitOneNB()
        {
            if (cnt == 0)
                return;
                
            lock (this)
            {
                if (cnt > 1)
                {
                    cnt--;
                    return;
                }
                if (cnt == 1)
                {
                    cnt--;
                    ev.Reset();
                    return;
                }
            }
        }

        internal void Release(int c)
        {
            lock (this)
            {
                // c is added as given, so a negative c lowers the count and resets the event once
                // it reaches zero or below.
                cnt += c;
                if (cnt > 0)
                    ev.Set();
                else
                    ev.Reset();
            }
        }


        internal void Release()
        {
            Release(1);
        }

        internal void SetCount(int c)
        {
            lock (this)
            {
                cnt = c;
                if (cnt > 0)
                    ev.Set();
                else
                    ev.Reset();
            }
        }

        /// <summary>
        /// Adds one unit with no matching resource, which wakes one blocked WaitOne caller.
        /// </summary>
        internal void ResetReaders()
        {
            Release();
        }
    }
}
