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

		/// <summary>
		/// Clicks a button whose work runs on a background thread, and pumps the form's messages
		/// until the status text is back to Ready.
		/// </summary>
		private static void Click(object manager, string handler)
		{
			Install.Call(manager, handler, null, null);
			Assert.True(Install.WaitFor(delegate { Application.DoEvents(); return ((StatusBarPanel)Install.Get(manager, "pnlFeedback")).Text == "Ready."; }));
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
				Click(manager, "btnUpdateDNSNow_Click");
				Click(manager, "btnShowDNS_Click");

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
					Click(manager, "btnRefreshIP_Click");
					Assert.Equal(DeviceManager.LoadDevice("LocalPC.dll").CurrentIP(), Text(manager, "tbxLastIP"));

					((ComboBox)Install.Get(manager, "ddlDevice")).SelectedItem = "Symantec 100 Router";
					((Control)Install.Get(manager, "tbxStatusPageURL")).Text = router.Url + "amms/status.html";
					Click(manager, "btnRefreshIP_Click");
					Assert.Equal("203.0.113.30", Text(manager, "tbxLastIP"));
				}

				Assert.Equal("Symantec100Router.dll", Install.Setting("CurrentDeviceDLL"));
				Assert.Equal(router.Url + "amms/status.html", Install.Setting("CurrentDeviceStatusURL"));
			}
		}
	}
}
