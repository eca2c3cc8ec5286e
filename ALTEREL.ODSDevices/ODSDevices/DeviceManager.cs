using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace ALTEREL.ODSDevices
{
	/// <summary>
	/// The device manager allows the client application to load device based on a DLL. The DLL is loaded at runtime from the devices folder.
	/// </summary>
	public class DeviceManager
	{
		#region Constructors

		/// <summary>
		/// Creates an instance of a device manager.
		/// </summary>
		public DeviceManager()
		{

		}
		#endregion
		
		#region Functional Methods

		/// <summary>
		/// Iterates through the selected device plugins location and retrieves a list of available device files and 
		/// their device names.
		/// </summary>
		/// <returns>Returns a Hashtable of all the devices in the /devices/ folder.</returns>
		public static Hashtable Devices()
		{
			Hashtable devicesAvailable = new Hashtable();
			try
			{
				// Get all the device dlls in the current directory            
				string devicesDirectory = Application.StartupPath + "\\devices\\";
				string[] deviceFiles = System.IO.Directory.GetFiles(devicesDirectory, "*.dll");
				for (int i=0; i<deviceFiles.Length; i++)
				{
					// A DLL that fails to load, list its types or create its device is skipped, so
					// one bad file never stops the scan.
					try
					{
						// Load the dll from file
						Assembly dll = Assembly.LoadFrom(deviceFiles[i]);
					
						// Load all Devices supported by DLL                   
						Type[] typeArray = dll.GetTypes();
						foreach (Type type in typeArray)
						{							
							// Check to see if the Device implements the desired interface; an abstract
							// class can't be created and is no device.
							if (type.GetInterface(typeof(IODSDevice).FullName) != null && !type.IsAbstract) 
							{
								// Create an instance of the device
								IODSDevice device = Activator.CreateInstance(type) as IODSDevice;								

								// Remove the path information from the file loaded.
								string filename = Path.GetFileName(deviceFiles[i]);

								// Store the device in the devices available Hashtable; the first
								// device found under a name keeps it.
								if (!devicesAvailable.ContainsKey(device.Name()))
								{
									devicesAvailable.Add(device.Name(), filename);
								}
							}
						}
					}
					catch { /* do nothing if not a device plugin*/	}
				}
			}
			catch
			{
				// A missing devices folder lands here; the error is logged as event 305 and an
				// empty table is returned.
				new DevicesException("Device Manager Error : Could not load any devices from the device plugin folder. Please reload the application","error", 305);
			}

			return devicesAvailable;
		}	
	
		
		/// <summary>
		/// Load the IODSDevice from the DLL.
		/// </summary>
		/// <param name="deviceDLLFilename">The name of the DLL containing the device interface.</param>
		/// <returns>Returns the device interface implementation loaded from the DLL.</returns>
		public static IODSDevice LoadDevice(string deviceDLLFilename)
		{            
			// AppLocation already ends in a backslash, giving the same folder path that Devices()
			// scans.
			string devicesDirectory = AppLocation() + "devices\\";

			IODSDevice device = null;
			try
			{
				// Load the dll filename
				Assembly dll = Assembly.LoadFrom(devicesDirectory + deviceDLLFilename);
		
				// Load all Devices supported by DLL 
				Type[] typeArray = dll.GetTypes();
				// No break, so when several types implement IODSDevice the last one created wins.
				foreach (Type type in typeArray)
				{                    
					// Check to see if the Device implements the desired interface...
					if (type.GetInterface(typeof(IODSDevice).FullName) != null && !type.IsAbstract) 
					{
						// Create an instance of the device
						device = Activator.CreateInstance(type) as IODSDevice;
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure is logged as event 307 with the folder path and message, and null is
				// returned.
				new DevicesException("Device Manager Error : Could not load selected device from the device plugin folder. Please reload the application\t" 
									+ devicesDirectory + ex.Message,"error", 307);
			}
			return device;
		}	
		
		/// <summary>
		/// Retrieves the directory where the applicatione was launched from.
		/// </summary>
		/// <returns>Returns where the application was launched from.</returns>
		private static string AppLocation()
		{
			// Appends the trailing separator so callers can concatenate a relative path directly.
			return Application.StartupPath + "\\";
		}
		#endregion
		
	}
}
