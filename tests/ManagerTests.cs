using System.Windows.Forms;
using ALTEREL.ODSDevices;
using Xunit;

namespace ALTEREL.ODSTests
{
	/// <summary>
	/// ODS Manager's jobs through the form itself, shown under Xvfb; private handlers are reached
	/// by reflection.
	/// </summary>
	public class ManagerTests
	{
		private static ALTEREL.ODSGUI.ODSGUI OpenManager()
		{
			ALTEREL.ODSGUI.ODSGUI manager = new ALTEREL.ODSGUI.ODSGUI();
			manager.Show();
			return manager;
		}

		private static string Text(object manager, string box)
		{
			return ((Control)Install.Get(manager, box)).Text;
		}

		[Fact]
		public void LoadFillsTheTabsAndSaveWritesThemBack()
		{
			Install.Reset("Server", "ods.example.test", "Port", "7171", "LogLevel", "error", "PollInterval", "1000");
			using (ALTEREL.ODSGUI.ODSGUI manager = OpenManager())
			{
				Assert.Equal("ods.example.test", Text(manager, "tbxServer"));
				Assert.Equal("7171", Text(manager, "tbxPort"));
				Assert.Equal("1000", Text(manager, "tbxPollInterval"));
				Assert.True(((RadioButton)Install.Get(manager, "rbnError")).Checked);
				Assert.Equal("Local PC", Text(manager, "ddlDevice"));
				Assert.True((bool)Install.Get(manager, "_ShowInfoWindow"));

				((Control)Install.Get(manager, "tbxHost")).Text = "home.example.test";
				Install.Call(manager, "menuHideInfoWindow_Click", null, null);
				Install.Call(manager, "menuSaveSettings_Click", null, null);
			}

			Assert.Equal("home.example.test", Install.Setting("Host"));
			Assert.Equal("ods.example.test", Install.Setting("Server"));
			Assert.Equal("error", Install.Setting("LogLevel"));
			Assert.Equal("LocalPC.dll", Install.Setting("CurrentDeviceDLL"));
			Assert.Equal("False", Install.Setting("ShowInfoWindow"));
		}

		[Fact]
		public void UpdateDNSNowAndShowDNSRecordsTalkToTheServer()
		{
			ODSServer.Server server = new ODSServer.Server(0, "alice", "secret");
			server.Start();
			Install.Reset("Server", "127.0.0.1", "Port", server.Port.ToString(), "Host", "home.example.test", "Username", "alice", "Password", "secret");
			string address = DeviceManager.LoadDevice("LocalPC.dll").CurrentIP();
			using (ALTEREL.ODSGUI.ODSGUI manager = OpenManager())
			{
				Install.Call(manager, "UpdateDNSNow");
				Install.Call(manager, "ShowDNS");

				string information = Text(manager, "rtbInformation");
				Assert.Contains("795 Record added: home.example.test A " + address, information);
				Assert.Contains("110-home.example.test A " + address, information);
			}

			Assert.Contains("110-home.example.test A " + address, Install.Records(server));
			server.Stop();
		}

		[Fact]
		public void RefreshIPReadsTheChosenDeviceAtTheTypedStatusPage()
		{
			Install.Reset();
			using (RouterPages router = new RouterPages())
			{
				using (ALTEREL.ODSGUI.ODSGUI manager = OpenManager())
				{
					Install.Call(manager, "FillIPTextbox");
					Assert.Equal(DeviceManager.LoadDevice("LocalPC.dll").CurrentIP(), Text(manager, "tbxLastIP"));

					((ComboBox)Install.Get(manager, "ddlDevice")).SelectedItem = "Symantec 100 Router";
					((Control)Install.Get(manager, "tbxStatusPageURL")).Text = router.Url + "amms/status.html";
					Install.Call(manager, "FillIPTextbox");
					Assert.Equal("203.0.113.30", Text(manager, "tbxLastIP"));
				}

				Assert.Equal("Symantec100Router.dll", Install.Setting("CurrentDeviceDLL"));
				Assert.Equal(router.Url + "amms/status.html", Install.Setting("CurrentDeviceStatusURL"));
			}
		}
	}
}
