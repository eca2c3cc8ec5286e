using ALTEREL.LogHandler;
using System.Windows.Forms;

namespace ALTEREL.ODSDevices
{
	/// <summary>
	/// Handles Device object exceptions.
	/// </summary>
	public class DevicesException : Log
	{
		/// <summary>
		/// Constructing one records the error through the base Log; callers create it and discard
		/// it without throwing.
		/// </summary>
		public DevicesException(string Message, string EventType, int EventNumber) : base(Message, EventType, EventNumber)
		{
		}
	}
}
