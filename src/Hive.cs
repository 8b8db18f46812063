using Microsoft.Win32;
using System;

namespace RegCompact.NET
{
	//*******************************************************************
	/// <summary>
	/// A Registry Hive And Its File
	/// </summary>
	public class Hive
	{
		//*******************************************************************
		// PUBLIC VARIABLES
		//*******************************************************************

		// The Registry Path Of The Hive
		public readonly String Name;

		// The User Of The Hive, SYSTEM For The Machine's Hives
		public readonly String User;

		// The Drive Letter Path Of The Hive File
		public readonly String Path;

		// The Live Hive's Root Key And Its Subkey There
		private RegistryKey Root;
		private String Key;


		//*******************************************************************
		// CONSTRUCTORS
		//*******************************************************************

		//*******************************************************************
		/// <summary>
		/// Constructs A Hive, Throws When Its File Does Not Map
		/// </summary>
		/// <param name="name">Registry Path, Such As \REGISTRY\USER\SID</param>
		/// <param name="file">NT Path Of The Hive File</param>
		/// <param name="mapper">Mapper Of NT Paths</param>
		public Hive(
			String name,
			String file,
			DeviceFileMapper mapper
			)
		{
			Name = name;
			Path = mapper.MapPath(file);
			if (Path.Length == 0)
				throw new Exception("Unable To Map Hive File <" + file + ">");

			// A User Hive Belongs To Its SID, Classes Hives Included
			String[] Parts = name.Split(new char[] { '\\' }, 4);
			Root = (Parts[2].ToUpper() == "USER") ? Registry.Users : Registry.LocalMachine;
			Key = Parts[3];
			User = (Root == Registry.Users) ? Key : "SYSTEM";
			if (User.EndsWith("_Classes"))
				User = User.Substring(0, User.Length - "_Classes".Length);
		}


		//*******************************************************************
		// METHODS
		//*******************************************************************

		//*******************************************************************
		/// <summary>
		/// Rewrites The Hive Into A Compact Copy Beside Its File
		/// </summary>
		/// <param name="callback">Called Once For Each Key, False Stops</param>
		/// <returns>Path Of The Copy</returns>
		public String Rewrite(
			RewriteCallback callback
			)
		{
			String NewPath = Path + ".new";

			// Load The Copy, Made Empty When New
			int Result = Permissions.RegLoadKey(Permissions.HKEY_USERS, "RegCompact.NET", NewPath);
			if (Result != 0)
				throw new Exception("RegLoadKey Failed With Error " + Result);

			try
			{
				CopyKey(Root.OpenSubKey(Key), Registry.Users.OpenSubKey("RegCompact.NET", true), callback);
			}
			finally
			{
				Result = Permissions.RegUnLoadKey(Permissions.HKEY_USERS, "RegCompact.NET");
				if (Result != 0)
					throw new Exception("RegUnLoadKey Failed With Error " + Result);
			}
			return NewPath;
		}

		//*******************************************************************
		/// <summary>
		/// Copies A Key's Values And Subkeys, Then Closes Both Keys
		/// </summary>
		/// <returns>False When The Callback Stopped The Copy</returns>
		private static bool CopyKey(
			RegistryKey from,
			RegistryKey to,
			RewriteCallback callback
			)
		{
			try
			{
				if (!callback.Callback())
					return false;

				foreach (String Value in from.GetValueNames())
					to.SetValue(Value, from.GetValue(Value, null, RegistryValueOptions.DoNotExpandEnvironmentNames), from.GetValueKind(Value));

				foreach (String SubKey in from.GetSubKeyNames())
					if (!CopyKey(from.OpenSubKey(SubKey), to.CreateSubKey(SubKey), callback))
						return false;

				return true;
			}
			finally
			{
				from.Close();
				to.Close();
			}
		}
	}
}
