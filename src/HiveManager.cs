using Microsoft.Win32;
using System;
using System.Windows.Forms;

namespace RegCompact.NET
{
	
	//*******************************************************************
	
	/// <summary>
	/// A Manager Class For Registry Hives
	/// </summary>
	public class HiveManager
	{
		
		//*******************************************************************
		// PUBLIC VARIABLES
		//*******************************************************************
		
		// Array Of Registry Hives
		public HiveCollection Hives;


		//*******************************************************************
		// PRIVATE VARIABLES
		//*******************************************************************

		// The Device To FilePath Mapper
		private DeviceFileMapper Mapper;


		//*******************************************************************
		// CONSTRUCTORS
		//*******************************************************************

		//*******************************************************************
		/// <summary>
		/// Constructor, Builds An Instance Of Hive Manager
		/// </summary>
		public HiveManager()
		{
			// Create A New Mapper
			Mapper = new DeviceFileMapper();

			// Create A New Hive Collection
			Hives = new HiveCollection();
		}


		//*******************************************************************
		// METHODS
		//*******************************************************************

		//*******************************************************************
		/// <summary>
		/// Scans System For Registry Hives
		/// </summary>
		public void ScanHives(
			Form parentForm
			) 
		{ 

			// Any failure opening the key path, such as a missing subkey making OpenSubKey return
			// null, lands in the outer catch and is shown to the user; hives added before the
			// failure stay in the collection.
			try
			{ 
				// Open The Hive List
				RegistryKey HiveList = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\hivelist");

				// Loop For All String Value Names
				String[] HiveValueNames = HiveList.GetValueNames();
				// Each value name is a hive's registry path and its data is the kernel device path
				// of the hive file. Values with empty data are skipped, and a Hive whose
				// constructor throws is dropped silently so one bad entry does not stop the scan.
				for (int i = 0; i < HiveValueNames.Length; i++)
				{
					
					// Get The Value
					String Value = HiveList.GetValue(HiveValueNames[i]).ToString();
					
					// Check For Non Zerolength Value
					if (Value.Length > 0)
						
						try
						{ 
							// Create A New Hive Object
							Hive NewHive = new Hive(HiveValueNames[i], Value, Mapper);

							// Add The Hive To The Hive Array
							Hives.Add(NewHive);

						} catch (Exception) {
							// Exception, Continue On [Invalid Hive]
						}
				}

				// Close The Hive List
				HiveList.Close();
			} catch (Exception Error) {

				// Inform The User
				MessageBox.Show(
					parentForm,
					"Error Scanning For Registry Hives: " + Error.Message,
					"RegCompact.NET"
					);
			}
		}
	}
}
