using System;
using System.Net;
using System.IO;
using System.Text.RegularExpressions;

namespace ALTEREL.ODSDevices
{
	/// <summary>
	/// Implements the NetgearWGR614Router handling class
	/// </summary>
	
    public class NetgearWGR614Router : ALTEREL.ODSDevices.IODSDevice
    {
		// declare private vars
		private string _StatusPageURL;
		private string _LogoutPageURL;
		private string _Username;
		private string _Password;
		private string _Domain;
		private bool _HasStatusURL;

		// declare access functions
		public string StatusPageURL
		{
			get
			{
				return _StatusPageURL;
			}
			set
			{
				_StatusPageURL = value;
			}
		}
		public bool HasStatusURL
		{
			get
			{
				return _HasStatusURL;
			}
			set
			{
				_HasStatusURL = value;
			}
		}
		public string Username
		{
			get
			{
				return _Username;
			}
			set
			{
				_Username = value;
			}
		}
		public string Password
		{
			get
			{
				return _Password;
			}
			set
			{
				_Password = value;
			}
		}
		public string Domain
		{
			get
			{
				return _Domain;
			}
			set
			{
				_Domain = value;
			}
		}
		public NetgearWGR614Router()
		{
			HasStatusURL = true;
			StatusPageURL = "http://192.168.1.250/st_poe.htm";
			_LogoutPageURL = "http://192.168.1.250/logout.htm";
		}
		// router name
		public string Name()
		{
			return "Netgear WGR614 Router";
		}
		// get current IP
		public string CurrentIP()
		{
			string tempIP = "0.0.0.0";
			string tempString = "";
			string tempIPString = "";
			int tempIndex = 0;

			// Try to connect and get the elements we want, if anything goes wrong, create a DevicesException
			try
			{
				if (StatusPageURL != "")
				{
					WebRequest tempWebReq = WebRequest.Create(StatusPageURL);
					tempWebReq.ConnectionGroupName = "ODSCheckGroup";
					// Credentials are sent only when a username is set. The same rule applies to
					// the logout request.
					if (Username != "")
					{
						tempWebReq.PreAuthenticate = true;
						tempWebReq.Credentials = new NetworkCredential(_Username,_Password,_Domain);
					}
					
					WebResponse tempWebResp = tempWebReq.GetResponse();
					StreamReader tempRespStream = new StreamReader(tempWebResp.GetResponseStream());
					try
					{
						tempString = tempRespStream.ReadToEnd();
					}
					finally
					{
						tempRespStream.Close();
					}

					// Logout runs right after the status read, on the status page's host and the same
					// connection group, so the sign-in is not left open.
					_LogoutPageURL = new Uri(new Uri(StatusPageURL), "/logout.htm").ToString();
					tempWebReq = WebRequest.Create(_LogoutPageURL);
					tempWebReq.ConnectionGroupName = "ODSCheckGroup";
					if (Username != "")
					{
						tempWebReq.PreAuthenticate = true;
						tempWebReq.Credentials = new NetworkCredential(_Username,_Password,_Domain);
					}

					tempWebResp = tempWebReq.GetResponse();
					tempWebResp.Close();

					tempIP = tempString;
					tempIndex = tempString.IndexOf("IP Address");
					// Drops everything up to the "IP Address" label plus a fixed 34 characters,
					// which assumes the address starts at that offset. A page too short for that
					// throws, and the catch below returns 0.0.0.0.
					tempString = tempString.Remove(0, tempIndex + 34);
					tempIPString = tempString.Substring(0,15);

					// Capture group 1 keeps only the address, dropping whatever follows it in the
					// 15-character slice. A page without the label, or without an address at the
					// offset, goes to the catch instead.
					Regex regex = new Regex(@"(\d{1,3}\.\d{1,3}\.\d{1,3}.\d{1,3}).*");
					if (tempIndex < 0 || !regex.IsMatch(tempIPString))
					{
						throw new FormatException("No IP address on the status page.");
					}
					if (tempIPString.Length <= 16)
					{
						tempIP = regex.Replace(tempIPString, "$1");
					}
				}
				else 
				{
					new DevicesException("Netgear WGR614 Router Error : Router status HTML page not set when trying to call method CurrentIP(). Router status page must be set first.", "error", 301);
				}
			}
			catch(Exception e) 
			{
				// Any failure, including a failed logout, ends here and the method returns
				// 0.0.0.0, no address.
				tempIP = "0.0.0.0";
				new DevicesException("Netgear WGR614 Router Error : Could not retrieve IP using method CurrentIP() from " + StatusPageURL + Environment.NewLine + e.Message, "error", 300);
			}

			return tempIP;
		}
    }
}
