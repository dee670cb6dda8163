namespace PresentationServer
{
	/// <summary>
	/// This class defines the user wich is connected on our server
	/// with some properties that have him
	/// </summary>
	internal class User
	{
		internal string userName;

		internal bool IsConnected;

		internal string Password;

		/// <summary>
		/// The constructor does not set this, so it stays null until assigned.
		/// </summary>
		internal ClientHandler handler; 

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="name"></param>
		/// <param name="IsConnected"></param>
		/// <param name="Password"></param>
		internal User(string name, bool IsConnected, string Password)
		{
			this.userName = name;
			this.IsConnected = IsConnected;
			this.Password = Password;
			
		}
	}
}
