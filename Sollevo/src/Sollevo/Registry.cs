/*
 * Static helpers read and write registry values through P/Invoke into coredll.dll. Reads go
 * through GetValue, which opens a key, sizes the value with one query and fills a buffer with a
 * second, closing the handle in a finally block. GetString and GetInt decode those bytes and fall
 * back to "" or 0 on failure. SetStringValue writes a REG_SZ value into an existing key, and
 * CreateKey creates or opens a key. The last two methods turn a DateTime's ticks into a string of
 * raw bytes and back.
 */
using System;
using System.Runtime.InteropServices;
using System.Text; 
using System.Windows.Forms;


namespace Sollevo
{
	/// <summary>
	/// This class provides a static interface to the registry.
	/// </summary>
	public class Registry {

        /// <summary>
        /// P/Invoke signatures for the registry calls. A return of 0 means success.
        /// </summary>
        private class WinApi
        {
            public enum RegistryDispositionValue : uint
            {
                REG_CREATED_NEW_KEY = 0x00000001,
                REG_OPENED_EXISTING_KEY = 0x00000002
            }

			[DllImport( "coredll.dll" )]
			static public extern int RegOpenKeyEx(uint hKey, string lpSubKey, int ulOptions, int samDesired, ref uint phkResult);
			
			[DllImport( "coredll.dll" )]
			static public extern int RegCloseKey(uint hKey);
			
			[DllImport( "coredll.dll" )]
			static public extern int RegQueryValueEx(uint hKey, string lpValueName, int lpReserved, out int lpType, byte[] lpData, ref int lpcbData);

            [DllImport( "coredll.dll" )]
            static public extern int RegCreateKeyEx(UIntPtr hKey,string lpSubKey,uint dwReserved,string lpClass,uint dwOptions,int samDesired,IntPtr lpSecurityAttributes,out IntPtr phkResult,out RegistryDispositionValue lpdwDisposition);
            
            [DllImport( "coredll.dll" )]
            static public extern int RegSetValueEx(IntPtr hKey, string lpValueName, int Reserved, int dwType, StringBuilder lpData, int cbData);
            
            
            [DllImport("rapi.dll", CharSet=CharSet.Unicode)]
			public static extern int CeRegSetValueEx(uint hKey, string lpValueName, int lpReserved,int dwType, byte[] lpData, int cbData);

            [DllImport("rapi.dll", CharSet=CharSet.Unicode)]
			public static extern UInt32 CeRegOpenKeyEx(
				UInt32 HKEY,
				string lpSubKey,
				int ulOptions,
				UInt32 samDesired,
				out UInt32 phkResult);

             public struct SECURITY_ATTRIBUTES
             {
               public int nLength;
               public IntPtr lpSecurityDescriptor;
               public int bInheritHandle;
             };

        }

		
		/// <summary>
		/// The predefined root key handles, passed to the API as the key handle itself.
		/// </summary>
		public enum RootKey : uint
		{ 
			ClassesRoot     = 0x80000000,
			CurrentUser     = 0x80000001,
			LocalMachine    = 0x80000002, 
			Users           = 0x80000003,
		};

		[Flags]
			public enum RegOption : int
		{
			NonVolatile     = 0x0,
			Volatile        = 0x1,
			CreateLink      = 0x2,
			BackupRestore   = 0x4,
			OpenLink        = 0x8,
		};

		/// <summary>
		/// Key access masks. 0x00020000 is the read-control right, and each composite clears the
		/// synchronize bit 0x00100000.
		/// </summary>
		[Flags]
			public enum RegSAM : int
		{
			QueryValue        = 0x00000001,
			SetValue          = 0x00000002,
			CreateSubKey      = 0x00000004,
			EnumerateSubKeys  = 0x00000008,
			Notify            = 0x00000010,
			CreateLink        = 0x00000020,
			WOW64_32Key       = 0x00000200,
			WOW64_64Key       = 0x00000100,
			WOW64_Res         = 0x00000300,
			Read              = (0x00020000 | QueryValue | EnumerateSubKeys | Notify) & (~0x00100000),
			Write             = (0x00020000 | SetValue | CreateSubKey) & (~0x00100000),
			Execute           = Read & (~0x00100000),
			AllAccess         = (0x000F0000 | QueryValue | SetValue | CreateSubKey | EnumerateSubKeys | Notify | CreateLink) & (~0x00100000)
				
		};

		public enum RegResult
		{
			CreatedNewKey     = 0x00000001,
			OpenedExistingKey = 0x00000002
		};

		private Registry() 
		{
		}

		/// <summary>
		/// Decodes the whole value as UTF-16, so a terminating null stored with the value stays in
		/// the result. A key that does not open or an empty value gives "".
		/// </summary>
		public static string GetString(RootKey rootKey, string keyName, string valueName)
		{
			string str = "";
			try
			{
				byte[] bytes = GetValue(rootKey, keyName, valueName);
				if (null != bytes)
				{
					str = System.Text.Encoding.Unicode.GetString(bytes, 0, bytes.Length);
				}
			}
			catch
			{
			}
			return str;
		}

		/// <summary>
		/// Reads the first four bytes as an Int32 in the machine's byte order. A missing value, or
		/// one shorter than four bytes, gives 0.
		/// </summary>
		public static int GetInt(RootKey rootKey, string keyName, string valueName)
		{
			int retVal = 0;
			try
			{
				byte[] bytes = GetValue(rootKey, keyName, valueName);
				if (null != bytes)
				{
					retVal = BitConverter.ToInt32(bytes, 0);
				}
			} 
			catch {} // ignore and return 0.
			return retVal;
		}

		/// <summary>
		/// The first query passes a null buffer so that len receives the size, and the second reads
		/// that many bytes. Returns null when the key does not open or len stays 0.
		/// </summary>
		private static byte[] GetValue(RootKey rootKey, string keyName, string valueName)
		{
			byte[] bytes = null;
			uint hkey = 0;

			try
			{
				if (0 == WinApi.RegOpenKeyEx((uint) rootKey, keyName, 0, 0, ref hkey))
				{
					int type;
					int len = 0;
					WinApi.RegQueryValueEx(hkey, valueName, 0, out type, null, ref len);
					if (0 != len)
					{
						bytes = new byte[len];
						WinApi.RegQueryValueEx(hkey, valueName, 0, out type, bytes, ref len);
					}
				} 
			}
			finally 
			{
				// hkey is 0 unless the open filled it in, so only a handle that was returned gets
				// closed.
				if (0 != hkey)
				{
					WinApi.RegCloseKey(hkey);
				}
			}
			return bytes;
		}

        
        /// <summary>
        /// Creates the key at path under rootKey, or opens it if it exists, then closes any handle
        /// it got back.
        /// </summary>
        public static bool CreateKey(RootKey rootKey,string path)
        {
            IntPtr keyHandle=IntPtr.Zero;
            
            UInt32 hk=(UInt32)rootKey;
            UIntPtr handle=new UIntPtr(hk);
            WinApi.RegistryDispositionValue disp;
            
            WinApi.RegCreateKeyEx(handle,path,0,null,0,0,IntPtr.Zero,out keyHandle,out disp);            
            if (IntPtr.Zero != keyHandle)
                WinApi.RegCloseKey((uint)keyHandle.ToInt64());
            return false;
        }
        
        /// <summary>
        /// Writes val as REG_SZ into an existing key. If the key does not open, nothing is written,
        /// and exceptions are shown in a message box rather than thrown.
        /// </summary>
        public static void SetStringValue(RootKey rootKey,string path,string Name,string val)
        {
        
            uint res1=0;
                   
            IntPtr p1;
            const int REG_SZ=1;
            try
            {
            if(0 == WinApi.RegOpenKeyEx((uint) rootKey, path, 0, 0, ref res1))
            {
                  StringBuilder sb = new StringBuilder(val); 
            sb.Append('\0'); // Add terminating '\0' 
                p1=(IntPtr)res1;
                // cbData counts bytes of UTF-16 text including the null: "abc" becomes 4 chars, or
                // 8 bytes.
                WinApi.RegSetValueEx(p1,Name,0,REG_SZ,sb,sb.Length*2);            
                WinApi.RegCloseKey(res1);
            }
            }
            catch(Exception ex)
            {
            
                MessageBox.Show(ex.Message);
            }
        }
		
		/// <summary>
		/// Packs the 8 bytes of dt.Ticks into a 4-character UTF-16 string, which
		/// GetDateFromStringBytes turns back into a DateTime.
		/// </summary>
		internal static string GetStringBytes(DateTime dt)
		{
			UnicodeEncoding encoding = new UnicodeEncoding();
			byte[] bytes = BitConverter.GetBytes(dt.Ticks);
			string str = encoding.GetString(bytes, 0, bytes.Length);
			return str;
		}

		/// <summary>
		/// Expects a string made by GetStringBytes. Fewer than 4 characters give under 8 bytes, and
		/// ToInt64 then throws.
		/// </summary>
		internal static DateTime GetDateFromStringBytes(string str)
		{
			UnicodeEncoding encoding = new UnicodeEncoding();
			byte[] bytes = encoding.GetBytes(str);
			long ticks = BitConverter.ToInt64(bytes, 0);
			DateTime dt = new DateTime(ticks);
			return dt;
		}
	}
}
