/*
 * Static per-type pools hand out preallocated messages from fixed rings of ten slots, or a hundred
 * for Drawings, and each pool's Semaphore counts the free slots. An instance is a FIFO queue whose
 * Semaphore counts the waiting messages. A message is requested from its pool, filled, and passed
 * to SendMessage, which raises its use count. A receiver then takes it, and ReleaseMsgSlot frees
 * the slot once that count falls to zero.
 */
using System;
using System.Collections;
using System.Threading;

namespace Sollevo
{
    internal class StaticMsgQueue
    {
        /// <summary>
        /// Ring of message slots in which the run from firstBusy up to firstFree is handed out;
        /// firstBusy is -1 when no slot is out, and firstFree is -1 when every slot is.
        /// </summary>
        class MessageSlotContainer
        {
            internal MessageBase[] msgSlots;
            internal int firstFree;
            internal int firstBusy;
            Semaphore sem;

            internal MessageSlotContainer(MessageBase[] msgs)
            {
                sem = new Semaphore(msgs.Length);
                msgSlots = msgs;
                firstBusy = -1;
                firstFree = 0;
            }

            internal MessageBase RequestMsgSlot()
            {
                MessageBase msg;

                // Blocks while every slot is handed out; the count starts at the ring length.
                sem.WaitOne();

                lock (this)
                {
                    msg = msgSlots[firstFree];
                    if (msg == null)
                    {
                        MessageBase.InitializeMessageSlot(msgSlots, firstFree);
                        msg = msgSlots[firstFree];
                    }
                    if (firstBusy == -1) firstBusy = 0;

                    firstFree = (firstFree + 1) % msgSlots.Length;
                    // The ring is full when the next free index reaches the oldest busy one. From
                    // empty with length 3, firstFree goes 1, 2, then 0, which equals firstBusy 0
                    // and so becomes -1.
                    if (firstFree == firstBusy) firstFree = -1;

                    msg.Init();
                }

                return msg;
                
            }

            internal void ReleaseMsgSlot(MessageBase msg)
            {
                int count = 0;
                int start = -1;
                int prev;

                // Uses the same lock that SendMessage uses to raise useCount; the count never
                // drops below zero.
                lock (msg)
                {
                    if (msg.useCount > 0)
                        msg.useCount--;
                }
                lock (this)
                {
                    if(firstBusy > -1 && msg.useCount == 0)
                    {
                        // Index of the newest handed-out slot. With firstFree at -1 it is -2,
                        // which is why the second branch tests firstFree first.
                        prev = (firstFree == 0) ? (msgSlots.Length - 1) : (firstFree - 1);
                        // Only the ends of the busy run are reclaimed. Releasing the oldest slot
                        // walks firstBusy forward over unused slots, and releasing the newest
                        // walks firstFree back. A slot released in the middle is reclaimed later,
                        // when a walk passes over it.
                        if (msgSlots[firstBusy] == msg)
                        {
                            for (int i = 0; i < msgSlots.Length; i++)
                            {
                                if (firstBusy == firstFree)
                                {
                                    firstBusy = -1;
                                    firstFree = 0;
                                    break;
                                }

                                if (msgSlots[firstBusy] == null || msgSlots[firstBusy].useCount != 0)
                                    break;

                                count++;

                                if (start == -1)
                                    start = firstBusy;

                                firstBusy = (firstBusy + 1) % msgSlots.Length;                               
                            }
                        }
                        else if (firstFree != -1 && msgSlots[prev] == msg)
                        {
                            for (int i = 0; i < msgSlots.Length; i++)
                            {
                                if (msgSlots[prev] == null || msgSlots[prev].useCount != 0)
                                    break;

                                firstFree = prev;
                                prev = (firstFree == 0) ? (msgSlots.Length - 1) : (firstFree - 1);
                                count++;
                            }
                        }

                        // If the oldest busy slot is unused after the walks, the whole ring is
                        // treated as empty.
                        if (firstBusy > -1 )
                        {
                            if (msgSlots[firstBusy].useCount == 0)
                            {
                                firstFree = 0;
                                firstBusy = -1;
                            }
                        }
                        // The ring was full and the forward walk freed slots, so the free run
                        // starts at the first index freed. Take length 3 with A, B and C handed
                        // out, and A and C in use. Releasing B changes nothing. Releasing A then
                        // walks over A and B (count 2) and stops at C, so firstFree becomes 0 and
                        // the semaphore gains 2.
                        if(firstFree == -1)
                        {
                            firstFree = start;
                        }
                    }

                    // An empty ring restores the full slot count; otherwise only the slots freed
                    // just now are added.
                    if (firstBusy == -1)
                        sem.SetCount(msgSlots.Length);
                    else
                        sem.Release(count);
                }
            }
        }

        internal StaticMsgQueue()
        {
            q = new System.Collections.Queue(100);
            sem = new Semaphore(0);
        }

        static StaticMsgQueue()
        {
            mSendDrawingSlots = new SendDrawing[10];
            mDrawingsSlots = new Drawings[100];
            mConnectionSlots = new Connection[10];
            mNavigationSlots = new Navigation[10];
            mPresentationSlots = new PresentationMsg[10];
            mAppMsgSlots = new ApplicationMsg[10];
            mDataSlots = new DataManipulationMsg[10];
            mServerSlots = new ServerMsg[10];

            msgSlots = new Hashtable();
            msgSlots.Add(typeof(SendDrawing), new MessageSlotContainer(mSendDrawingSlots));
            msgSlots.Add(typeof(Drawings), new MessageSlotContainer(mDrawingsSlots));
            msgSlots.Add(typeof(Connection), new MessageSlotContainer(mConnectionSlots));
            msgSlots.Add(typeof(Navigation), new MessageSlotContainer(mNavigationSlots));
            msgSlots.Add(typeof(PresentationMsg), new MessageSlotContainer(mPresentationSlots));
            msgSlots.Add(typeof(ApplicationMsg), new MessageSlotContainer(mAppMsgSlots));
            msgSlots.Add(typeof(DataManipulationMsg), new MessageSlotContainer(mDataSlots));
            msgSlots.Add(typeof(ServerMsg), new MessageSlotContainer(mServerSlots));
        }

        static SendDrawing[] mSendDrawingSlots;
        static Drawings[] mDrawingsSlots;
        static Connection[] mConnectionSlots;
        static Navigation[] mNavigationSlots;
        static PresentationMsg[] mPresentationSlots;
        static ApplicationMsg[] mAppMsgSlots;
        static DataManipulationMsg[] mDataSlots;
        static ServerMsg[] mServerSlots;
        static Hashtable msgSlots;

        /// <summary>
        /// Lookup is by exact runtime type, so only the eight types registered above have pools.
        /// </summary>
        internal static MessageBase RequestMsgSlot(Type msgType)
        {
            MessageSlotContainer msgSlot = (MessageSlotContainer) msgSlots[msgType];
            return msgSlot.RequestMsgSlot();
        }

        internal static void ReleaseMsgSlot(MessageBase msg)
        {
            MessageSlotContainer msgSlot = (MessageSlotContainer)msgSlots[msg.GetType()];
            msgSlot.ReleaseMsgSlot(msg);
        }

        private Queue q;
        protected Semaphore sem;

        internal void SendMessage(MessageBase msg)
        {
            lock (msg)
            {
                // Raising useCount before the enqueue keeps the slot from being reclaimed while it
                // waits; the receiver must call ReleaseMsgSlot to lower it again.
                msg.useCount++;
            }
            lock (this)
            {
                q.Enqueue(msg);
            }
            sem.Release();
        }

        internal MessageBase ReceiveMessage()
        {
            // Waits outside the lock, so senders and the non-blocking receive are not held up.
            sem.WaitOne();
            lock (this)
            {
                // Empty when the unit came from ResetReaders rather than from a send, and the
                // caller then gets null.
                if (q.Count == 0)
                    return null;
                else
                    return (MessageBase)q.Dequeue();
            }
        }

        internal MessageBase ReceiveMessageNB()
        {
            lock (this)
            {
                MessageBase msg = null;

                // Takes a unit if one is there, which keeps the count in step with the queue, and
                // never blocks.
                sem.WaitOneNB();
                if (q.Count > 0)
                    msg = (MessageBase)q.Dequeue();

                return msg;
            }
        }

        internal void ResetReaders()
        {
            sem.ResetReaders();
        }
    }
}
