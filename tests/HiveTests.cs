/*
 * Tests hive mapping, listing and rewriting against the stub environment, with the test class
 * itself acting as the rewrite callback. Its fields steer that callback: Calls counts keys copied,
 * StopAt ends the copy and Fail makes it throw inside the copy. xUnit builds a new instance for
 * each test, so these fields start fresh every time. The rewrite tests then check the loaded copy,
 * or that the scratch name RegCompact.NET is left unloaded.
 */
using Microsoft.Win32;
using System;
using System.Linq;
using Xunit;

namespace RegCompact.NET.Tests
{
	// Runs under stubs/run: the stand-in DLLs, drive table and a scratch copy of stubs/registry.
	public class HiveTests : RewriteCallback
	{
		private int Calls;
		private int StopAt = int.MaxValue;
		private bool Fail;

		public bool Callback()
		{
			if (Fail)
				throw new InvalidOperationException("Copy Failed");
			// Pre-increment makes StopAt the number of calls allowed: with StopAt 1, the first
			// call sees 1 < 1 and stops the copy at the hive root.
			return ++Calls < StopAt;
		}

		private static Hive UserHive()
		{
			return new Hive(@"\REGISTRY\USER\S-1-5-21-1-2-3-1000", @"\Device\HarddiskDmVolumes\PcDg0\BlockVolume2\Users\jo\NTUSER.DAT", new DeviceFileMapper());
		}

		[Fact]
		public void ScanListsEachHiveThatMaps()
		{
			MainForm Form = new MainForm();
			Form.ScanHives();
			HiveList List = Form.Controls.OfType<HiveList>().Single();
			// Rows are sorted ordinally so scan order does not matter, and the _Classes hive
			// expects its user with that suffix dropped.
			Assert.Equal(new[] {
				@"\REGISTRY\MACHINE\SOFTWARE|SYSTEM|C:\WINDOWS\system32\config\software",
				@"\REGISTRY\USER\S-1-5-21-1-2-3-1000_Classes|S-1-5-21-1-2-3-1000|D:\Users\jo\UsrClass.dat",
				@"\REGISTRY\USER\S-1-5-21-1-2-3-1000|S-1-5-21-1-2-3-1000|D:\Users\jo\NTUSER.DAT",
			}, List.Hives.Cast<HiveDisplay>().Select(Row => Row.Name + "|" + Row.User + "|" + Row.Path).OrderBy(Row => Row, StringComparer.Ordinal));
		}

		[Fact]
		public void MapPathTakesBothDeviceFormsAndFailsOnOthers()
		{
			// The trailing nulls mimic the double-null end of QueryDosDevice text, and mapping
			// must still succeed; a HarddiskVolume10 path must not match HarddiskVolume1 as a
			// prefix.
			DeviceFileMapperDevice C = new DeviceFileMapperDevice("C:", "\\Device\\HarddiskVolume1\0\0");
			DeviceFileMapperDevice D = new DeviceFileMapperDevice("D:", @"\Device\HarddiskDmVolumes\PcDg0\Volume2");
			Assert.Equal(@"C:\WINDOWS\Sam", C.MapPath(@"\DEVICE\HarddiskVolume1\WINDOWS\Sam"));
			Assert.Equal(@"D:\Users\jo\NTUSER.DAT", D.MapPath(@"\Device\HarddiskDmVolumes\PcDg0\BlockVolume2\Users\jo\NTUSER.DAT"));
			Assert.Equal("", C.MapPath(@"\Device\HarddiskVolume10\WINDOWS\Sam"));
			Assert.Equal("", D.MapPath(@"\Device\HarddiskDmVolumes\PcDg0\BlockVolume3\Users"));
			Assert.Equal("", D.MapPath(@"\Device\HarddiskDmVolumes\PcDg0\Block\Users"));
		}

		[Fact]
		public void RewriteCopiesEveryKeyAndValue()
		{
			Permissions.SetPrivileges();
			Hive Software = new Hive(@"\REGISTRY\MACHINE\SOFTWARE", @"\Device\HarddiskVolume1\WINDOWS\system32\config\software", new DeviceFileMapper());
			String Copy = Software.Rewrite(this);
			// CopyKey calls back once per key, root included, so four calls means the scratch
			// SOFTWARE hive has three keys below its root.
			Assert.Equal(4, Calls);
			Assert.Equal(0, Permissions.RegLoadKey(Permissions.HKEY_USERS, "Copy", Copy));
			try
			{
				Assert.Equal(Dump(Registry.LocalMachine.OpenSubKey("SOFTWARE")), Dump(Registry.Users.OpenSubKey("Copy")));
			}
			finally
			{
				Permissions.RegUnLoadKey(Permissions.HKEY_USERS, "Copy");
			}
		}

		[Fact]
		public void RewriteStopsWhenCallbackSaysSoAndUnloads()
		{
			Permissions.SetPrivileges();
			StopAt = 1;
			UserHive().Rewrite(this);
			Assert.Equal(1, Calls);
			Assert.Null(Registry.Users.OpenSubKey("RegCompact.NET"));
		}

		[Fact]
		public void RewriteFailuresThrowAndLeaveNothingLoaded()
		{
			Permissions.SetPrivileges();
			Fail = true;
			Assert.Throws<InvalidOperationException>(() => UserHive().Rewrite(this));
			Assert.Null(Registry.Users.OpenSubKey("RegCompact.NET"));

			// Already Loaded: ERROR_ALREADY_EXISTS
			Assert.Equal(0, Permissions.RegLoadKey(Permissions.HKEY_USERS, "RegCompact.NET", @"C:\Busy"));
			try
			{
				// Rewrite's own RegLoadKey fails before its try, so Rewrite unloads nothing; the
				// finally below clears the test's own load.
				Assert.Contains("183", Assert.Throws<Exception>(() => UserHive().Rewrite(this)).Message);
			}
			finally
			{
				Permissions.RegUnLoadKey(Permissions.HKEY_USERS, "RegCompact.NET");
			}
		}

		// Each value with its kind, then each subkey, in name order
		private static String Dump(RegistryKey Key)
		{
			String Text = "";
			foreach (String Value in Key.GetValueNames().OrderBy(Name => Name))
			{
				Object Data = Key.GetValue(Value, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
				// Arrays are joined element by element so multi-string and binary data compare by
				// content, not by type name.
				Text += Value + "=" + Key.GetValueKind(Value) + ":" + (Data is Array ? String.Join(",", ((Array)Data).Cast<Object>()) : Data) + "\n";
			}
			foreach (String SubKey in Key.GetSubKeyNames().OrderBy(Name => Name))
				Text += "[" + SubKey + "]\n" + Dump(Key.OpenSubKey(SubKey));
			Key.Close();
			return Text;
		}
	}
}
