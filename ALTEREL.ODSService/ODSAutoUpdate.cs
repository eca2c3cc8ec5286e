/*
 * Keeps a DNS A record on an ODS server pointed at the address a pluggable device reports. Start
 * reads the server, login, host and poll settings from settings.xml in the install folder named in
 * the registry, then starts a timer whose every tick runs UpdateIP. Each tick reloads the device
 * settings, loads the device by its DLL name and asks it for the current address. Only when that
 * address differs from the last one sent does the tick connect, log in and update the record. Both
 * methods store values through the write-only properties, and Stop disposes the timer.
 */
using System;
using System.Net;
using System.Timers;
using Microsoft.Win32;
using ALTEREL.ODSDevices;
using ALTEREL.ODSWrapper;
using ALTEREL.XMLSettings;
using ALTEREL.LogHandler;

namespace ALTEREL.ODSService
{
	/// <summary>
	/// ODSAutoUpdate handles the autoupdating of DNS changes on a polling timer, 
	/// reads from the settings.xml for startup parameters
	/// 
	/// </summary>
	public class ODSAutoUpdate
	{

		private int _PollInterval;
		private string _Host;
		/// <summary>
		/// Last address the server accepted; InitParameters fills it from the LastIP node, and each
		/// tick compares the device address against it.
		/// </summary>
		private string _LastIP = "";
		private string _Username;
		private string _Password;
		private string _Server;
		private int _Port;
		private string _CurrentDeviceStatusURL;
		private string _CurrentDeviceUsername;
		private string _CurrentDevicePassword;
		private string _CurrentDeviceDomain;

		private Timer timerHandle;
		
		private string appLocation;

		public int PollInterval
		{
			set
			{
				this._PollInterval = value;
			}
		}
		
		public string Host
		{
			set
			{
				this._Host = value;
			}
		}
		
		public string Username
		{
			set
			{
				this._Username = value;
			}
		}
		
		public string Password
		{
			set
			{
				this._Password = value;
			}
		}
		
		public string Server
		{
			set
			{
				this._Server = value;
			}
		}
		
		public int Port
		{
			set
			{
				this._Port = value;
			}
		}
		
		public string LastIP
		{
			set
			{
				this._LastIP = value;
			}
		}
		
		public string CurrentDeviceStatusURL
		{
			set
			{
				this._CurrentDeviceStatusURL = value;
			}
		}
		
		public string CurrentDeviceUsername
		{
			set
			{
				this._CurrentDeviceUsername = value;
			}
		}
		
		public string CurrentDevicePassword
		{
			set
			{
				this._CurrentDevicePassword = value;
			}
		}
		
		public string CurrentDeviceDomain
		{
			set
			{
				this._CurrentDeviceDomain = value;
			}
		}

		public ODSAutoUpdate()
		{
		}

		public void Start()
		{
				InitParameters();
				timerHandle = new System.Timers.Timer();
				// System.Timers.Timer counts in milliseconds, so a PollInterval of 300000 in
				// settings.xml gives one tick every five minutes.
				timerHandle.Interval = _PollInterval;
				// The timer repeats by default, so UpdateIP runs once per interval until Stop
				// disposes the timer.
				timerHandle.Elapsed += new ElapsedEventHandler(this.UpdateIP);
				timerHandle.Enabled = true;
		}
		
		public void Stop()
		{
				timerHandle.Dispose();
		}
		
		/// <summary>
		/// This handels the actual DNS Update
		/// </summary>

		protected void UpdateIP(object sender, ElapsedEventArgs e)
		{
			string CurrentIP = "";
			string CurrentDevice = "";
			// Settings are read again on every tick, so device details changed in settings.xml
			// apply on the next tick without a restart; only the device fields are refreshed here,
			// not the server, login or host.
			Settings objSettings = new Settings(appLocation, "settings.xml");

			objSettings.LoadFile();
			CurrentDevice = objSettings.LoadNode("//CurrentDeviceDLL");
			CurrentDeviceStatusURL = objSettings.LoadNode("//CurrentDeviceStatusURL");
			CurrentDeviceUsername = objSettings.LoadNode("//CurrentDeviceUsername");
			CurrentDevicePassword = objSettings.LoadProtectedNode("//CurrentDevicePassword");
			CurrentDeviceDomain = objSettings.LoadNode("//CurrentDeviceDomain");
				
			if(CurrentDevice != "")
			{
				try
				{
					IODSDevice cDevice = DeviceManager.LoadDevice(CurrentDevice);
					// Only devices that read a status page get the URL and credentials; CurrentIP
					// is called on other devices with no setup.
					if(cDevice.HasStatusURL == true)
					{
						if(_CurrentDeviceStatusURL != null && _CurrentDeviceStatusURL != "")
						{
							cDevice.StatusPageURL = _CurrentDeviceStatusURL;
							cDevice.Username = _CurrentDeviceUsername;
							cDevice.Password = _CurrentDevicePassword;
							cDevice.Domain = _CurrentDeviceDomain;
						}
						else
						{
							new DevicesException("Service failed to load the device Status URL: " + CurrentDevice, "error", 215);
						}
					}
					CurrentIP = cDevice.CurrentIP();
					cDevice = null;
				}
				catch
				{
					new DevicesException("Service failed to load the device: " + CurrentDevice, "error", 210);
				}
			}
			else
			{
					new DevicesException("Device not set! Use ODS Manager to set device", "error", 205);
			}
			
			try
			{
				if(CurrentIP != _LastIP)
				{
								// No address from the device (empty when it failed to load,
								// 0.0.0.0 when it found none) is never sent; the catch below logs
								// the failed update.
								IPAddress address;
								if (!IPAddress.TryParse(CurrentIP, out address) || address.Equals(IPAddress.Any))
								{
									throw new FormatException("No IP address from the device.");
								}
								ODS objODSAPI = new ODS();
								objODSAPI.Connection(_Server, _Port);
								objODSAPI.Login(_Username, _Password);
								// The server answers 795 when the record is added; any other
								// reply, such as the one after a refused login, is a failed update.
								if (!objODSAPI.UpdateARecord(_Host, CurrentIP).StartsWith("795"))
								{
									objODSAPI.Disconnect();
									throw new InvalidOperationException("The ODS server did not add the record.");
								}
								// _LastIP is set only after the record is added. If the
								// connection, login or update fails, the next tick tries again
								// with the same address.
								_LastIP = CurrentIP;
								objODSAPI.Disconnect();
								objODSAPI = null;
								
								new Log("The ODS Service updated " + _Host + " record to " + CurrentIP + " on the ODS Server " + _Server, "information", 204);
				}
			}
			catch
			{
				new Log("The ODS Service failed to update " + _Host + " record to " + CurrentIP + " on the ODS Server " + _Server, "error", 201);
			}
		}

		protected void InitParameters()
		{
			// Every value is reset first, so when a later node read throws, the fields after it
			// keep these defaults rather than values from an earlier Start.
			PollInterval = 0;
			Host = "";
			LastIP = "";
			Username = "";
			Password = "";
			Server = "";
			Port = 0;

			appLocation = AppLocation();
			Settings objSettings = new Settings(appLocation, "settings.xml");
			objSettings.LoadFile();

			try
			{
				// Convert.ToInt32 returns 0 for a null string but throws FormatException for an
				// empty or non-numeric one, which skips the remaining reads and goes to the log.
				PollInterval = Convert.ToInt32(objSettings.LoadNode("//PollInterval"));
				LastIP = objSettings.LoadNode("//LastIP");
				Host = objSettings.LoadNode("//Host");
				Username = objSettings.LoadNode("//Username");
				Password = objSettings.LoadProtectedNode("//Password");
				Server = objSettings.LoadNode("//Server");
				Port = Convert.ToInt32(objSettings.LoadNode("//Port"));
				CurrentDeviceStatusURL = objSettings.LoadNode("//CurrentDeviceStatusURL");
				CurrentDeviceUsername = objSettings.LoadNode("//CurrentDeviceUsername");
				CurrentDevicePassword = objSettings.LoadProtectedNode("//CurrentDevicePassword");
				CurrentDeviceDomain = objSettings.LoadNode("//CurrentDeviceDomain");
			}
			catch
			{
				new Log("The ODS Service could not locate a required node entry in the settings.xml file. Reinstall application", "error", 202);
			}
		}
		/// <summary>
		/// Reads the application install folder from the registry
		/// </summary>
		/// <returns></returns>
		private string AppLocation()
		{
			RegistryKey keyApp;
			keyApp = Registry.LocalMachine.OpenSubKey("Software\\Fabrikam Sites");
			// Reads the TargetDir value of the install key under HKEY_LOCAL_MACHINE; both
			// InitParameters and UpdateIP pass this folder to Settings to find settings.xml.
			string targetDir = keyApp.GetValue("TargetDir").ToString();
			keyApp.Close();
			return targetDir;
		}
	}
}
