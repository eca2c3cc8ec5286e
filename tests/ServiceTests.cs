using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using ALTEREL.ODSDevices;
using ALTEREL.ODSService;
using Xunit;

namespace ALTEREL.ODSTests
{
	/// <summary>
	/// The service's job: ODSAutoUpdate finds settings.xml through the installer's registry value
	/// (kept under the MONO_REGISTRY_PATH that the test command sets) and polls every 200 ms.
	/// </summary>
	public class ServiceTests
	{
		private static ODSAutoUpdate StartService(params string[] nodeValues)
		{
			Registry.LocalMachine.CreateSubKey("Software\\Fabrikam Sites").SetValue("TargetDir", Install.Folder);
			Install.Reset(new[] { "PollInterval", "200" }.Concat(nodeValues).ToArray());
			ODSAutoUpdate service = new ODSAutoUpdate();
			service.Start();
			return service;
		}

		private static int Count(string eventText)
		{
			return Regex.Matches(Install.Log(), Regex.Escape(eventText)).Count;
		}

		[Fact]
		public void ServiceUpdatesTheHostsARecordToTheCurrentAddress()
		{
			ODSServer.Server server = new ODSServer.Server(0, "alice", "secret");
			server.Start();
			string address = DeviceManager.LoadDevice("LocalPC.dll").CurrentIP();
			ODSAutoUpdate service = StartService("Server", "127.0.0.1", "Port", server.Port.ToString(), "Host", "home.example.test", "Username", "alice", "Password", "secret");

			Assert.True(Install.WaitFor(() => Count(" - 204 - Information : The ODS Service updated home.example.test record to " + address) > 0));
			service.Stop();

			Assert.Contains("110-home.example.test A " + address, Install.Records(server));
			server.Stop();
		}

		[Theory]
		[InlineData("SOHORouter.dll", "secret")]
		[InlineData("NoSuchDevice.dll", "secret")]
		[InlineData("LocalPC.dll", "guess")]
		public void ServiceAddsNoRecordWithoutAnAddressOrALogin(string device, string password)
		{
			ODSServer.Server server = new ODSServer.Server(0, "alice", "secret");
			server.Start();
			// Polls a second apart, so that the router's first request ends before the next tick;
			// the last address sent differs from any that the device could give.
			ODSAutoUpdate service = StartService("Server", "127.0.0.1", "Port", server.Port.ToString(), "Host", "home.example.test", "Username", "alice", "Password", password,
				"CurrentDeviceDLL", device, "CurrentDeviceStatusURL", "http://127.0.0.1:" + Install.FreePort() + "/status.htm", "PollInterval", "1000", "LastIP", "198.51.100.1");

			Assert.True(Install.WaitFor(() => Count(" - 201 - Error : The ODS Service failed to update home.example.test") > 0));
			service.Stop();

			Assert.DoesNotContain(" - 204 - ", Install.Log());
			Assert.Equal("110 0 record(s)", Install.Records(server));
			server.Stop();
		}

		[Theory]
		[InlineData("CurrentDeviceDLL", "", " - 205 - Error : Device not set!", 1)]
		[InlineData("CurrentDeviceDLL", "Symantec100Router.dll", " - 215 - Error : Service failed to load the device Status URL", 1)]
		[InlineData("CurrentDeviceDLL", "LocalPC.dll", " - 201 - Error : The ODS Service failed to update", 2)]
		public void ServiceLogsWhatStopsTheUpdate(string node, string value, string eventText, int ticks)
		{
			// Port 1 on this machine refuses the connection, as an unreachable ODS server does.
			ODSAutoUpdate service = StartService("Port", "1", node, value);

			Assert.True(Install.WaitFor(() => Count(eventText) >= ticks));
			service.Stop();
		}
	}
}
