/*
 * Creates a UTF-16 UnicodeEncoding instance in its constructor and keeps it in a private field.
 */
using System.Text;
using System.Security.Cryptography;

namespace System.Security.Cryptography
{
	public  class StringCrypto 
	{
		System.Text.UnicodeEncoding	ByteConverter;
		public StringCrypto()
		{
			ByteConverter = new System.Text.UnicodeEncoding();
		}
	}
}
