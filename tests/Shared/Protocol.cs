using System.IO;
using System.Net.Sockets;
using Xunit;

namespace Sollevo.Tests
{
	/// <summary>The wire as a client speaks it to the server, for tests that play a client.</summary>
	static class Protocol
	{
		/// <summary>Connects as the user, as the client does; the server answers the handshake.</summary>
		internal static TcpClient Connect(int port, string user, out BinaryReader reader, out BinaryWriter writer)
		{
			TcpClient client = new TcpClient("127.0.0.1", port);
			client.ReceiveTimeout = 10000;
			reader = new BinaryReader(client.GetStream());
			writer = new BinaryWriter(client.GetStream());
			writer.Write("proba");
			Assert.Equal("proba", reader.ReadString());
			writer.Write((byte)3);  // Connection
			writer.Write((byte)1);  // Connect
			writer.Write(user);
			writer.Flush();
			return client;
		}

		/// <summary>Reads what the server sends a user after the handshake: the list, then the show's
		/// state; gives the slide and whether a show runs.</summary>
		internal static int Welcome(BinaryReader reader, out bool started)
		{
			Assert.Equal(5, reader.ReadByte());  // PresentationMsg
			Assert.Equal(1, reader.ReadByte());  // PresentationList
			for (int i = reader.ReadInt32(); i > 0; i--)
				reader.ReadString();
			Assert.Equal(3, reader.ReadByte());  // Connection
			Assert.Equal(2, reader.ReadByte());  // Connected
			started = reader.ReadBoolean();
			reader.ReadString();
			return reader.ReadInt32();
		}

		/// <summary>Sends a message of the given type and action with the values that follow.</summary>
		internal static void Send(BinaryWriter writer, byte type, byte action, params object[] values)
		{
			writer.Write(type);
			writer.Write(action);
			foreach (object value in values)
			{
				if (value is string)
					writer.Write((string)value);
				else if (value is byte)
					writer.Write((byte)value);
				else
					writer.Write((int)value);
			}
			writer.Flush();
		}
	}
}
