/*
 * Drives the main ODS Manager form. Each test resets settings.xml and opens the form, then sets
 * private controls and calls private click handlers by reflection. It checks the controls, the
 * saved settings and the records held by the in-memory server. Handlers that finish in the
 * background are called through Click, which pumps messages until the status panel reads Ready.
 */
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ALTEREL.ODSDevices;
using ALTEREL.XMLSettings;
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
			// Show raises the form's Load event, where the tabs are filled from settings.xml;
			// constructing the form alone does not do this.
			ALTEREL.ODSGUI.ODSGUI manager = new ALTEREL.ODSGUI.ODSGUI();
			manager.Show();
			return manager;
		}

		private static string Text(object manager, string box)
		{
			// The name must be the form's private field name, because Install.Get looks the field
			// up by name.
			return ((Control)Install.Get(manager, box)).Text;
		}

		/// <summary>
		/// Clicks a button whose work runs on a background thread, and pumps the form's messages
		/// until the status text is back to Ready.
		/// </summary>
		private static void Click(object manager, string handler)
		{
			// Handlers take sender and EventArgs, and null for both is enough here.
			Install.Call(manager, handler, null, null);
			// WaitFor polls for up to ten seconds in 100 ms steps. DoEvents on each poll lets the
			// form handle queued messages, so the panel can change back to Ready.
			Assert.True(Install.WaitFor(delegate { Application.DoEvents(); return ((StatusBarPanel)Install.Get(manager, "pnlFeedback")).Text == "Ready."; }));
		}

		[Fact]
		public void LoadFillsTheTabsAndSaveWritesThemBack()
		{
			// Reset takes node name and value pairs, here four of them.
			Install.Reset("Server", "ods.example.test", "Port", "7171", "LogLevel", "error", "PollInterval", "1000");
			using (ALTEREL.ODSGUI.ODSGUI manager = OpenManager())
			{
				Assert.Equal("ods.example.test", Text(manager, "tbxServer"));
				Assert.Equal("7171", Text(manager, "tbxPort"));
				Assert.Equal("1000", Text(manager, "tbxPollInterval"));
				Assert.True(((RadioButton)Install.Get(manager, "rbnError")).Checked);
				Assert.Equal("Local PC", Text(manager, "ddlDevice"));
				// The shipped settings show the info window. The hide menu clears this flag, so
				// the saved value becomes "False".
				Assert.True((bool)Install.Get(manager, "_ShowInfoWindow"));

				((Control)Install.Get(manager, "tbxHost")).Text = "home.example.test";
				Install.Call(manager, "menuHideInfoWindow_Click", null, null);
				// The save happens before Dispose, and the checks below read the file afresh.
				Install.Call(manager, "menuSaveSettings_Click", null, null);
			}

			Assert.Equal("home.example.test", Install.Setting("Host"));
			Assert.Equal("ods.example.test", Install.Setting("Server"));
			Assert.Equal("error", Install.Setting("LogLevel"));
			// The DLL file name is saved, not the display name shown in the drop-down.
			Assert.Equal("LocalPC.dll", Install.Setting("CurrentDeviceDLL"));
			Assert.Equal("False", Install.Setting("ShowInfoWindow"));
		}

		[Fact]
		public void UpdateDNSNowAndShowDNSRecordsTalkToTheServer()
		{
			ODSServer.Server server = new ODSServer.Server(0, "alice", "secret");
			server.Start();
			Install.Reset("Server", "127.0.0.1", "Port", server.Port.ToString(), "Host", "home.example.test", "Username", "alice", "Password", "secret");
			// The expected address comes from the same plug-in the form uses, so the test does not
			// depend on this machine's address.
			string address = DeviceManager.LoadDevice("LocalPC.dll").CurrentIP();
			using (ALTEREL.ODSGUI.ODSGUI manager = OpenManager())
			{
				// The update runs first, so that the listing has a record to show; both replies
				// are appended to the information box.
				Click(manager, "btnUpdateDNSNow_Click");
				Click(manager, "btnShowDNS_Click");

				string information = Text(manager, "rtbInformation");
				Assert.Contains("795 Record added: home.example.test A " + address, information);
				Assert.Contains("110-home.example.test A " + address, information);
			}

			// Install.Records opens its own session, which shows the record is kept by the server
			// and not only displayed.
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
					// This first refresh uses the shipped device, Local PC.
					Click(manager, "btnRefreshIP_Click");
					Assert.Equal(DeviceManager.LoadDevice("LocalPC.dll").CurrentIP(), Text(manager, "tbxLastIP"));

					((ComboBox)Install.Get(manager, "ddlDevice")).SelectedItem = "Symantec 100 Router";
					((Control)Install.Get(manager, "tbxStatusPageURL")).Text = router.Url + "amms/status.html";
					Click(manager, "btnRefreshIP_Click");
					Assert.Equal("203.0.113.30", Text(manager, "tbxLastIP"));
				}

				// The refresh alone stored the chosen device's DLL and the typed status page, with
				// no save command.
				Assert.Equal("Symantec100Router.dll", Install.Setting("CurrentDeviceDLL"));
				Assert.Equal(router.Url + "amms/status.html", Install.Setting("CurrentDeviceStatusURL"));

				// Opened again, the stored status page shows in place of the device's own, and stays.
				using (ALTEREL.ODSGUI.ODSGUI manager = OpenManager())
				{
					// The form shows the stored status page on load, not the device's default, and
					// loading does not overwrite it.
					Assert.Equal(router.Url + "amms/status.html", Text(manager, "tbxStatusPageURL"));
				}
				Assert.Equal(router.Url + "amms/status.html", Install.Setting("CurrentDeviceStatusURL"));
			}
		}

		[Fact]
		public void UpdateDNSNowAndRefreshIPSendNothingWithoutAnAddress()
		{
			ODSServer.Server server = new ODSServer.Server(0, "alice", "secret");
			server.Start();
			// CurrentDevice names no plug-in, so the first update and refresh have no device. The
			// third call uses a router at an unreachable port, which gives 0.0.0.0. Each of the
			// three failures logs the error line once.
			Install.Reset("Server", "127.0.0.1", "Port", server.Port.ToString(), "Host", "home.example.test", "Username", "alice", "Password", "secret", "CurrentDevice", "No Such Device");
			using (ALTEREL.ODSGUI.ODSGUI manager = OpenManager())
			{
				Click(manager, "btnUpdateDNSNow_Click");
				Click(manager, "btnRefreshIP_Click");

				((ComboBox)Install.Get(manager, "ddlDevice")).SelectedItem = "SOHO Router";
				((Control)Install.Get(manager, "tbxStatusPageURL")).Text = "http://127.0.0.1:" + Install.FreePort() + "/status.htm";
				Click(manager, "btnUpdateDNSNow_Click");

				Assert.Equal(3, Regex.Matches(Text(manager, "rtbInformation"), "Error: Could not retrieve current IP address.").Count);
			}

			// No address was ever sent, so the server holds no records.
			Assert.Equal("110 0 record(s)", Install.Records(server));
			server.Stop();
		}

		[Fact]
		public void ChangePasswordStoresTheNewPasswordEncryptedOnlyWhenTheServerTakesIt()
		{
			ODSServer.Server server = new ODSServer.Server(0, "alice", "secret");
			server.Start();
			// The first pass stores a wrong password, so the login fails and the setting must stay
			// "guess". The second pass must store "changed", with the typed spaces trimmed.
			foreach (string stored in new[] { "guess", "secret" })
			{
				Install.Reset("Server", "127.0.0.1", "Port", server.Port.ToString(), "Username", "alice", "Password", stored);
				using (ALTEREL.ODSGUI.ODSGUI manager = OpenManager())
				{
					((Control)Install.Get(manager, "tbxPassword")).Text = " changed ";
					((Control)Install.Get(manager, "tbxConfirmPassword")).Text = " changed ";
					Install.Call(manager, "btnChangePassword_Click", null, null);
				}

				string expected = stored == "guess" ? "guess" : "changed";
				// The raw node text must differ from the plain password, and LoadProtectedNode
				// must decrypt it to the expected one.
				Assert.NotEqual(expected, Install.Setting("Password"));
				Assert.Equal(expected, new Settings(Install.Folder, "settings.xml").LoadProtectedNode("//Password"));
			}
			server.Stop();
		}

		[Fact]
		public void SettingsThatFailToLoadAreLeftAsTheyAre()
		{
			// "maybe" is not a boolean, so loading fails and a "Critical Error" dialog opens.
			Install.Reset("LogToFile", "maybe");
			string settings = File.ReadAllText(Path.Combine(Install.Folder, "settings.xml"));
			// The timer ticks on this thread while the dialog's modal loop runs and closes the
			// dialog; without it, OpenManager would block.
			Timer closer = new Timer { Interval = 200 };
			closer.Tick += delegate { foreach (Form form in Application.OpenForms) { if (form.Text == "Critical Error") { form.Close(); break; } } };
			closer.Start();
			// The form disposes itself in Load, so Mono's Show then fails.
			Record.Exception(delegate { OpenManager(); });
			closer.Dispose();

			// The file is unchanged, so the failed load did not save over the bad settings.
			Assert.Equal(settings, File.ReadAllText(Path.Combine(Install.Folder, "settings.xml")));
		}

		[Fact(Timeout = 60000)]
		public void StartGivesUpOnAServiceThatDoesNotStart()
		{
			// Without its host, mono-service, the service never starts.
			string host = Path.Combine(Install.Folder, "mono-service.exe");
			// The finally block moves the host back, so later tests can still start the service.
			File.Move(host, host + ".away");
			Install.Reset();
			try
			{
				using (ALTEREL.ODSGUI.ODSGUI manager = OpenManager())
				{
					Install.Call(manager, "btnStart_Click", null, null);

					// The lock file is never written, so the status stays Stopped until the wait
					// gives up, and that status is the last line reported.
					Assert.EndsWith("ODS Service status : Stopped", Text(manager, "rtbInformation"));
				}
			}
			finally
			{
				File.Move(host + ".away", host);
			}
		}
	}
}
