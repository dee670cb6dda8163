/*
 * Holds static pools of reusable message instances, one fixed-size pool per message type, and each
 * StaticMsgQueue instance is a FIFO of messages counted by a semaphore. The pools are static, so
 * every queue and thread shares the same ten slots per type, or one hundred for Drawings.
 * RequestMsgSlot blocks until the type's pool has a free slot, builds the instance on first use
 * and calls Init. ReleaseMsgSlot takes one use away and frees slots in ring order.
 */
using System;
using System.Collections;
using System.Threading;

namespace Sollevo
{
	// Class : StaticMessageQueue
	// the class holds static slots for messages

	class StaticMsgQueue
	{
		static SendDrawing[] mSendDrawingSlots = new SendDrawing[10];
		static Drawings[] mDrawingsSlots = new Drawings[100];       
		static Connection[] mConnectionSlots = new Connection[10];       
		static Navigation[] mNavigationSlots = new Navigation[10];       
		static PresentationMsg[] mPresentationSlots = new PresentationMsg[10];       
		static ApplicationMsg[] mAppMsgSlots = new ApplicationMsg[10];       
		static DataManipulationMsg[] mDataSlots = new DataManipulationMsg[10];       
		static ServerMsg[] mServerSlots = new ServerMsg[10];       

		/// <summary>
		/// Ring buffer in which slots from firstBusy up to firstFree are handed out; sem counts the
		/// free slots.
		/// </summary>
		class MessageSlotContainer
		{
			public MessageBase[] msgSlots;
			public int firstFree; // linear mode, when firstFree == -1 - there are no free slot, free slots are firstFree - msgSlots.Length
			public int firstBusy; // when  firstBusy == -1 -> all slots are free
			Semaphore sem;

			public MessageSlotContainer(MessageBase[] msgs)
			{
				sem = new Semaphore(msgs.Length);
				msgSlots = msgs;
				firstBusy = -1; 
				firstFree = 0;
			}

			/// <summary>
			/// For 10 slots: the first request gives slot 0 and sets firstBusy 0, firstFree 1.
			/// After ten requests firstFree wraps to 0, equals firstBusy and becomes -1, and sem is
			/// at 0, so an eleventh caller blocks.
			/// </summary>
			public MessageBase RequestMsgSlot()
			{
				sem.WaitOne();
				MessageBase msgb;
				lock(this)
				{
					msgb = msgSlots[firstFree];
					if(msgb == null)
					{
						MessageBase.InitializeMessageSlot(msgSlots, firstFree);
						msgb = msgSlots[firstFree];
					}
					if(firstBusy == -1)
						firstBusy = 0;
					firstFree = (firstFree + 1) % msgSlots.Length;
					if(firstFree == firstBusy)
						firstFree = -1;
					msgb.Init();
				}
				return msgb;
			}

			/// <summary>
			/// A slot is freed only at the busy front or just behind the free end, together with
			/// any neighbours already at zero. With slots 0, 1 and 2 in use, releasing 1 frees
			/// nothing; releasing 0 then moves firstBusy to 2 and adds 2 to sem.
			/// </summary>
			public void ReleaseMsgSlot(MessageBase msg)
			{
				// update the message counter
				// count how many message we can release after (FIFO)
				int countToRelease = 0;
				int firstBusyBeforeReleases=-1;
				lock(msg)
				{
					if(msg.useCount > 0)
						msg.useCount--;
				}
				// lock the slot container
				lock(this)
				{
					if(firstBusy > -1 && msg.useCount == 0)
					{
						int idFreeMinusOne = firstFree == 0 ? msgSlots.Length - 1 : firstFree - 1;;
						if(msgSlots[firstBusy] == msg)
						{
							for(int i=0; i<msgSlots.Length; i++)
							{
								if(firstBusy == firstFree)
								{
									firstBusy = -1;
									firstFree = 0;
									break;
								}
								if(msgSlots[firstBusy] == null || msgSlots[firstBusy].useCount != 0)
									break;
								countToRelease++;
								if(firstBusyBeforeReleases == -1)
									firstBusyBeforeReleases = firstBusy;
								firstBusy = (firstBusy + 1) % msgSlots.Length;
							}
						}
						else if(firstFree != -1 && msgSlots[idFreeMinusOne] == msg)
						{
							for(int i=0; i<msgSlots.Length; i++)
							{
								if(msgSlots[idFreeMinusOne] == null || msgSlots[idFreeMinusOne].useCount != 0)
									break;
								firstFree = idFreeMinusOne;
								idFreeMinusOne = firstFree == 0 ? msgSlots.Length - 1 : firstFree - 1;
								countToRelease++;
							}
						}
						if(firstBusy > -1 && msgSlots[firstBusy].useCount == 0) // all slots ara free
						{
							firstFree = 0;
							firstBusy = -1;
						}
						if(firstFree == -1)
						{
							firstFree = firstBusyBeforeReleases;
						}
					}
					// Once every slot is free, the count is reset to the full pool size instead of
					// being added to.
					if(firstBusy == -1)
						sem.SetCount(msgSlots.Length);
					else
						sem.Release(countToRelease);
				}
			}
		}
		static Hashtable msgSlots = new Hashtable();

		Queue q;
		protected Semaphore sem;

		static StaticMsgQueue()
		{
			msgSlots.Add(typeof(SendDrawing), new MessageSlotContainer(mSendDrawingSlots));
			msgSlots.Add(typeof(Drawings), new MessageSlotContainer(mDrawingsSlots));
			msgSlots.Add(typeof(Connection), new MessageSlotContainer(mConnectionSlots));
			msgSlots.Add(typeof(Navigation), new MessageSlotContainer(mNavigationSlots));
			msgSlots.Add(typeof(PresentationMsg), new MessageSlotContainer(mPresentationSlots));
			msgSlots.Add(typeof(ApplicationMsg), new MessageSlotContainer(mAppMsgSlots));
			msgSlots.Add(typeof(DataManipulationMsg), new MessageSlotContainer(mDataSlots));
			msgSlots.Add(typeof(ServerMsg), new MessageSlotContainer(mServerSlots));
		}

		public StaticMsgQueue()
		{	
			q = new Queue(100);
			// Starts at 0, so ReceiveMessage blocks until a message is sent.
			sem = new Semaphore(0);
		}

		public static MessageBase RequestMsgSlot(Type msgType)
		{
			// A type with no pool, or a null type, throws here; MessageBase.ReadMessage catches
			// that.
			MessageSlotContainer msc = (MessageSlotContainer)msgSlots[msgType];
			return msc.RequestMsgSlot();
		}
		
		public static void ReleaseMsgSlot(MessageBase msg)
		{
			MessageSlotContainer msc = (MessageSlotContainer)msgSlots[msg.GetType()];
			msc.ReleaseMsgSlot(msg);
		}

		public void SendMessage(MessageBase msg)
		{
			lock(msg)
			{
				// Each enqueue adds one use, which the receiver's ReleaseMsgSlot takes away, so
				// the slot stays out of the pool while it is queued.
				msg.useCount++;
			}
			lock(this)
			{
				q.Enqueue(msg);
			}
			sem.Release();
		}

		public MessageBase ReceiveMessage()
		{
			// Waits outside the lock, so senders and the non-blocking receive are not held up.
			sem.WaitOne();
			lock(this)
			{
				// Null when the wake-up came from ResetReaders rather than from a sent message.
				if(q.Count == 0)
					return null;
				else return (MessageBase)q.Dequeue();
			}
		}

		public MessageBase ReceiveMessageNB()
		{
			lock(this)
			{
				MessageBase retVal = null;
				sem.WaitOneNB();
				if(q.Count > 0)
				{
					retVal = (MessageBase)q.Dequeue();
				}
				return retVal;
			}
		}
	
		public void ResetReaders()
		{
			sem.ResetReaders();
		}
	}
 }
