using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Text;


namespace RegCompact.NET
{
//*******************************************************************
/// <summary>
/// Maps NT Device Paths To Drive Letter Paths
/// </summary>
public class DeviceFileMapper
{
	//*******************************************************************
	// PRIVATES
	//*******************************************************************

	// The Devices Of All Drive Letters
	private ArrayList Devices = new ArrayList(26);

	[DllImport("kernel32.dll", CharSet=CharSet.Auto)]
	private static extern int QueryDosDevice(String lpDeviceName, StringBuilder lpTargetPath, int ucchMax);


	//*******************************************************************
	// CONSTRUCTORS
	//*******************************************************************

	//*******************************************************************
	/// <summary>
	/// Constructs A New Mapper From The Devices Of Drives A: To Z:
	/// </summary>
	public DeviceFileMapper()
	{
		for (char Letter = 'A'; Letter <= 'Z'; Letter++)
		{
			// Ask NT For The Device Of The Drive
			StringBuilder Buffer = new StringBuilder(1024);
			if (QueryDosDevice(Letter + ":", Buffer, Buffer.Capacity) > 0)
				Devices.Add(new DeviceFileMapperDevice(Letter + ":", Buffer.ToString()));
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
		foreach (DeviceFileMapperDevice Device in Devices)
		{
			String Mapped = Device.MapPath(path);
			if (Mapped.Length > 0)
				return Mapped;
		}

		// Failed
		return "";
	}

}

}
