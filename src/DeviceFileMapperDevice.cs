using System;


namespace RegCompact.NET
{
//*******************************************************************
/// <summary>
/// Device To File Mapper Object
/// </summary>
public class DeviceFileMapperDevice
{
	//*******************************************************************
	// PUBLIC VARIABLES
	//*******************************************************************

	// The Friendly Name Of The Device
	public readonly String Name;
	
	// The Device Path As Returned By NT
	public readonly String Path;


	//*******************************************************************
	// CONSTRUCTORS
	//*******************************************************************
	
	//*******************************************************************
	/// <summary>
	/// Constructs A New Device File Mapper
	/// </summary>
	/// <param name="name"></param>
	/// <param name="path"></param>
	public DeviceFileMapperDevice(
		String name,
		String path
		) 
	{ 
		// Store The Name
		this.Name = name;
		
		// Convert And Trunk The Path
		this.Path = path.ToLower();

		// Loop Through The Path
		for (int i=0; i < this.Path.Length; i++)
		{
			// Check For Null
			if (this.Path[i] == 0)
			{
				// Terminator Found, Store Terminated Path
				this.Path = this.Path.Substring(0, i);
				// The path is cut at the first embedded null character, so for
				// "\device\harddiskvolume1\0\0" only "\device\harddiskvolume1" is kept and
				// compared in MapPath.
				break;
			}
		}
	}


	//*******************************************************************
	// METHODS
	//*******************************************************************
	
	//*******************************************************************
	/// <summary>
	/// Maps An NT Path To Win Path
	/// </summary>
	/// <param name="path">Path To Parse</param>
	/// <returns>Mapped String Or Zerolength String If Failed</returns>
	public String MapPath(
		String path
		) 
	{ 
		// Convert The Path To Lower
		String LowerPath = path.ToLower();
		
		// Standard Way
		if (LowerPath.Length > Path.Length && LowerPath[Path.Length] == '\\')
			if (Path == LowerPath.Substring(0, Path.Length))
				return Name + @"\" + path.Substring(Path.Length + 1);


		// If A New Style Device Path, Must Also Check For Converted Version
		if (
			LowerPath.Length >= @"\device\harddiskdmvolumes\".Length && Path.Length >= @"\device\harddiskdmvolumes\".Length
			&& LowerPath.Substring(0,@"\device\harddiskdmvolumes\".Length) == @"\device\harddiskdmvolumes\"
			&& Path.Substring(0,@"\device\harddiskdmvolumes\".Length) == @"\device\harddiskdmvolumes\"
			)
			try
			{ 
				// Parse The Path
				char[] Delims = { '\\', '/' };
				// Splitting "\device\harddiskdmvolumes\xdg\blockvolume2\windows" gives an empty
				// first element, so index 4 is the volume part ("blockvolume2") and the file path
				// starts at index 5.
				String Volume = LowerPath.Split(Delims)[4];
				
				// If A Device Volume
				if (Volume.Substring(0,11) == "blockvolume")
				{
					// Convert Number
					int BlockVolumeNumber = int.Parse(Volume.Substring(11));
					
					// Re Parse
					Volume = Path.Split(Delims)[4].ToLower();
					// The stored device path names the same volume as "volumeN" rather than
					// "blockvolumeN", so the two numbers are compared. Any short name, missing
					// part or non-numeric suffix throws here and falls through to return an empty
					// string.
					if (Volume.Substring(0,6) == "volume")
					{
						// Convert Number
						int VolumeNumber = int.Parse(Volume.Substring(6));

						// If Match, Convert
						if (BlockVolumeNumber == VolumeNumber)
						{
							// Parse
							String[] Parts = path.Split(Delims);
							// Only the parts after the volume are appended to the drive name, so
							// blockvolume2\windows\system32\config\sam maps to the drive name
							// followed by \windows\system32\config\sam. Parts keeps the original
							// letter case of the path.
							String Win = Name;

							// Construct New Path
							for (int i = 5; i < Parts.Length; i++)
								Win = Win + @"\" + Parts[i];

							// Return Path
							return Win;
						}
					}
				}

			} catch (Exception) {
				// Exception, Continue On
			}
		
	
		// Failed
		return "";
	}

}

}
