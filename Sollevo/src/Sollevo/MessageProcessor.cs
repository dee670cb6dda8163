/*
 * Declares a processor that exposes a Hashtable of events, and a delegate type that takes one
 * message.
 */
using System.Collections;

namespace Sollevo
{
	public interface MessageProcessor
	{
		Hashtable EventTable
		{
			get;
		}
	}

	delegate void ProcessMessage(MessageBase msg);
}
