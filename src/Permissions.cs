/*
 * Enables the shutdown, backup and restore privileges on the current process token, and declares
 * the Win32 calls for loading and unloading a hive file under HKEY_USERS. SetPrivileges calls
 * SetPrivilege once per privilege name. Each call opens the process token, looks up the
 * privilege's LUID, enables it through AdjustTokenPrivileges and then closes the token handle. A
 * failure at any step surfaces as an exception naming the privilege.
 */
using System;
using System.Runtime.InteropServices;

namespace RegCompact.NET
{
	// dll imports wrappers
	public class Permissions
	{
		public struct LUID 
		{
			public int LowPart;
			public int HighPart;
		}

		/// <summary>
		/// Mirrors the native structure with exactly one LUID and attribute pair inlined, so
		/// PrivilegeCount must stay 1.
		/// </summary>
		public struct TOKEN_PRIVILEGES
		{
			public int PrivilegeCount;
			public LUID Luid;
			public int Attributes;
		}
		public const int TOKEN_ADJUST_PRIVILEGES = 0x20;
		public const int TOKEN_QUERY = 0x8;
		public const int SE_PRIVILEGE_ENABLED = 0x2;
		public const uint HKEY_USERS = 0x80000003;

		public string shortname;

		[DllImport("advapi32.dll", CharSet=CharSet.Auto)]
		public static extern int OpenProcessToken(    int ProcessHandle,    int DesiredAccess,    ref int tokenhandle);
		[DllImport("kernel32.dll", CharSet=CharSet.Auto)]
		public static extern int GetCurrentProcess();
		[DllImport("kernel32.dll", CharSet=CharSet.Auto)]
		public static extern int CloseHandle(int handle);

		[DllImport("advapi32.dll", CharSet=CharSet.Auto)] public static extern int LookupPrivilegeValue(
			String lpsystemname,    
			String lpname,
			[MarshalAs(UnmanagedType.Struct)] ref LUID lpLuid);

		[DllImport("advapi32.dll", CharSet=CharSet.Auto)]
		public static extern int AdjustTokenPrivileges(    int tokenhandle,    int disableprivs,
			[MarshalAs(UnmanagedType.Struct)] ref TOKEN_PRIVILEGES Newstate,    int bufferlength,
			int PreviousState,    int Returnlength);

		[DllImport("advapi32.dll", CharSet=CharSet.Auto, SetLastError=true)] 
		public static extern int RegLoadKey(
			uint hKey,
			String lpSubKey,
			String lpFile);

		[DllImport("advapi32.dll", CharSet=CharSet.Auto, SetLastError=true)] 
			public static extern int RegUnLoadKey(
			uint hKey,
			String lpSubKey);

		// helper functions


		private static void SetPrivilege(string privilege)
		{
			  int tokenhandle = 0;
			  int success = 0;

			  TOKEN_PRIVILEGES TP;
			  TP = new TOKEN_PRIVILEGES();
			  
			  LUID PrivilegeLuid;
			  PrivilegeLuid = new LUID();

			  success = OpenProcessToken(GetCurrentProcess(), TOKEN_ADJUST_PRIVILEGES |
			  TOKEN_QUERY, ref tokenhandle);
			  // A failed open throws before the try block, so there is no handle to close in that
			  // case.
			  if (success == 0)
			  throw new Exception("OpenProcessToken For Privilege <" + privilege + "> Failed");

			  try
			  {
				  // A null system name looks the privilege up on the local machine.
				  success = LookupPrivilegeValue(null, privilege, ref PrivilegeLuid); 
				  if (success == 0)
					  throw new Exception("LookupPrivilegeValue For Privilege <" + privilege + "> Failed");

				  TP.PrivilegeCount = 1;
				  TP.Attributes = SE_PRIVILEGE_ENABLED;
				  TP.Luid = PrivilegeLuid;

				  success = AdjustTokenPrivileges(tokenhandle, 0, ref TP, 1024, 0, 0);
				  if (success == 0)
					  throw new Exception("AdjustTokenPrivileges For Privilege <" + privilege + "> Failed");
			  }
			  finally
			  {
				  // Runs whether the lookup and adjustment succeeded or threw, so the token handle
				  // is released on every path after a successful open.
				  CloseHandle(tokenhandle);
			  }
		}

		/// <summary>
		/// Privileges are enabled in this order. If one throws, the later ones are not attempted
		/// and the earlier ones stay enabled.
		/// </summary>
		public static void SetPrivileges()
		{
			SetPrivilege("SeShutdownPrivilege");
			SetPrivilege("SeBackupPrivilege");
			SetPrivilege("SeRestorePrivilege");
		}
	}
}
