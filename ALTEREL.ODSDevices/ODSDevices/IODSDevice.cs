namespace ALTEREL.ODSDevices
{
	/// <summary>
	/// A device that reports the current IP address. DeviceManager loads every class that
	/// implements this interface from the DLLs in the devices folder.
	/// </summary>
	public interface IODSDevice
	{
		/// <summary>
		/// Address of the device's status page, read by CurrentIP.
		/// </summary>
		string StatusPageURL { get; set; }

		/// <summary>
		/// True when the device reads its IP from a status page.
		/// </summary>
		bool HasStatusURL { get; set; }

		/// <summary>
		/// Credentials sent with the status page request.
		/// </summary>
		string Username { get; set; }
		string Password { get; set; }
		string Domain { get; set; }

		/// <summary>
		/// Name of the device, as listed by DeviceManager.Devices().
		/// </summary>
		string Name();

		/// <summary>
		/// Retrieves the device's current IP address.
		/// </summary>
		string CurrentIP();
	}
}
