using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using ALTEREL.LogHandler;
using ALTEREL.ODSDevices;
using ALTEREL.ODSWrapper;
using ALTEREL.XMLSettings;
using Xunit;

namespace ALTEREL.ODSTests
{
	public class SettingsTests
	{
		[Fact]
		public void ChangedNodeSurvivesReloadAndMissingNodeIsNeitherReadNorSet()
		{
			Install.Reset();
			Settings settings = new Settings(Install.Folder, "settings.xml");
			// The shipped settings.xml holds 7070, so this also proves Reset put the shipped file
			// back.
			Assert.Equal("7070", settings.LoadNode("//Port"));
			Assert.True(settings.SetNode("//Port", "7171"));
			Assert.True(settings.WriteToFile());

			Settings reloaded = new Settings(Install.Folder, "settings.xml");
			Assert.Equal("7171", reloaded.LoadNode("//Port"));
			// A missing node reads as an empty string rather than null or an exception, and
			// SetNode reports false without creating it.
			Assert.Equal("", reloaded.LoadNode("//NoSuchNode"));
			Assert.False(reloaded.SetNode("//NoSuchNode", "x"));
		}

		[Fact]
		public void AMissingFileIsCreatedEmptyAndLoads()
		{
			// The folder is removed first so that every run meets a missing folder and file.
			string folder = Path.Combine(Install.Folder, "new");
			if (Directory.Exists(folder))
			{
				Directory.Delete(folder, true);
			}
			Settings settings = new Settings(folder, "settings.xml");

			// LoadFile succeeds on the file the constructor has just created empty, and every node
			// in it reads as "".
			Assert.True(settings.LoadFile());
			Assert.Equal("", settings.LoadNode("//Port"));
		}

		[Fact]
		public void DeleteNodeRemovesTheNode()
		{
			Install.Reset();
			Settings settings = new Settings(Install.Folder, "settings.xml");
			settings.DeleteNode("//Host");
			settings.WriteToFile();

			// A fresh instance reads the saved file, so SetNode failing there shows the deletion
			// reached the disk.
			Assert.False(new Settings(Install.Folder, "settings.xml").SetNode("//Host", "x"));
		}
	}

	public class LogTests
	{
		[Fact]
		public void ErrorLevelWritesErrorsAndDropsInformation()
		{
			Install.Reset("LogLevel", "error");
			// The constructor writes at once. With LogLevel error, the error line appears with its
			// number and the capitalised level, and the information line is dropped.
			new Log("disk full", "error", 42);
			new Log("all is well", "information", 43);

			Assert.Contains(" - 42 - Error : disk full", Install.Log());
			Assert.DoesNotContain("all is well", Install.Log());
		}

		[Fact]
		public void LogToFileFalseWritesNothing()
		{
			Install.Reset("LogToFile", "False");
			new Log("disk full", "error", 42);

			// Reset deleted ODS.log, so its absence shows that no line was written.
			Assert.False(File.Exists(Path.Combine(Install.Folder, "ODS.log")));
		}
	}

	public class DeviceManagerTests
	{
		[Fact]
		public void DevicesListsTheFourPlugInsAndLoadDeviceLoadsByFile()
		{
			Hashtable devices = DeviceManager.Devices();

			// Devices maps display names to DLL file names; the keys are sorted because Hashtable
			// order is not fixed.
			Assert.Equal(new[] { "Local PC", "Netgear WGR614 Router", "SOHO Router", "Symantec 100 Router" }, devices.Keys.Cast<string>().OrderBy(name => name));
			Assert.Equal("NetgearWGR614Router.dll", devices["Netgear WGR614 Router"]);
			Assert.Equal("Symantec 100 Router", DeviceManager.LoadDevice("Symantec100Router.dll").Name());
			// An unknown file gives null rather than an exception.
			Assert.Null(DeviceManager.LoadDevice("NoSuchDevice.dll"));
		}
	}

	public class DevicesTests
	{
		[Theory]
		[InlineData("SOHORouter.dll", "/status.htm", "203.0.113.10")]
		[InlineData("NetgearWGR614Router.dll", "/st_poe.htm", "203.0.113.20")]
		[InlineData("Symantec100Router.dll", "/amms/status.html", "203.0.113.30")]
		public void RouterReadsTheAddressOnItsStatusPage(string dll, string page, string address)
		{
			using (RouterPages router = new RouterPages())
			{
				IODSDevice device = DeviceManager.LoadDevice(dll);
				// router.Url ends with '/', so the page's leading slash is dropped; "/status.htm"
				// becomes Url + "status.htm".
				device.StatusPageURL = router.Url + page.Substring(1);

				Assert.Equal(address, device.CurrentIP());
				// The first path asked for must be the status page itself; one plug-in must then
				// also ask for /logout.htm.
				Assert.Equal(page, router.Asked[0]);
				if (dll == "NetgearWGR614Router.dll")
				{
					Assert.Equal("/logout.htm", router.Asked[1]);
				}
			}
		}

		[Theory]
		[InlineData("SOHORouter.dll", "logout.htm")]
		[InlineData("SOHORouter.dll", "short.htm")]
		[InlineData("NetgearWGR614Router.dll", "logout.htm")]
		[InlineData("NetgearWGR614Router.dll", "short.htm")]
		[InlineData("Symantec100Router.dll", "logout.htm")]
		[InlineData("Symantec100Router.dll", "short.htm")]
		public void PageWithoutTheAddressGivesNoAddress(string dll, string page)
		{
			using (RouterPages router = new RouterPages())
			{
				IODSDevice device = DeviceManager.LoadDevice(dll);
				device.StatusPageURL = router.Url + page;

				// logout.htm and short.htm hold no address, so every plug-in must return 0.0.0.0.
				Assert.Equal("0.0.0.0", device.CurrentIP());
			}
		}

		[Fact]
		public void UnreachableStatusPageGivesNoAddress()
		{
			IODSDevice device = DeviceManager.LoadDevice("SOHORouter.dll");
			device.StatusPageURL = "http://127.0.0.1:" + Install.FreePort() + "/status.htm";

			Assert.Equal("0.0.0.0", device.CurrentIP());
		}

		[Fact]
		public void LocalPCGivesANonLoopbackAddressOfThisMachine()
		{
			string address = DeviceManager.LoadDevice("LocalPC.dll").CurrentIP();

			// The local plug-in reads no page; its result must be one of this machine's unicast
			// addresses and not a loopback one.
			Assert.False(IPAddress.IsLoopback(IPAddress.Parse(address)));
			Assert.Contains(address, NetworkInterface.GetAllNetworkInterfaces()
				.SelectMany(adapter => adapter.GetIPProperties().UnicastAddresses)
				.Select(unicast => unicast.Address.ToString()));
		}
	}

	public class ODSTests
	{
		[Fact]
		public void SessionAddsListsDeletesRecordsAndChangesPassword()
		{
			// Port 0 lets the listener choose a free port, which server.Port reads back once Start
			// has run.
			ODSServer.Server server = new ODSServer.Server(0, "alice", "secret");
			server.Start();
			ODS ods = new ODS();
			Assert.StartsWith("100 ", ods.Connection("127.0.0.1", server.Port));
			Assert.True(ods.IsConnected);
			Assert.StartsWith("225 ", ods.Login("alice", "secret"));
			Assert.StartsWith("795 ", ods.UpdateARecord("home.example.test", "198.51.100.1"));
			// A second ADDRR for the same host replaces the first record, so the list shows only
			// .2.
			Assert.StartsWith("795 ", ods.UpdateARecord("home.example.test", "198.51.100.2"));
			string list = ods.ListRR();
			Assert.Contains("110-home.example.test A 198.51.100.2", list);
			Assert.DoesNotContain("198.51.100.1", list);
			Assert.StartsWith("250 ", ods.DeleteARecord("home.example.test"));
			// With no records, the reply is the single closing line; ReadReply adds a newline only
			// between lines, so nothing trails it.
			Assert.Equal("110 0 record(s)", ods.ListRR());
			Assert.StartsWith("302 ", ods.ChangePassword("new", "other"));
			Assert.StartsWith("235 ", ods.ChangePassword("new", "new"));
			Assert.StartsWith("200 ", ods.Disconnect());

			// Disconnect closed the socket, so a new client is needed; the old password is then
			// refused and the new one accepted.
			ods = new ODS();
			ods.Connection("127.0.0.1", server.Port);
			Assert.StartsWith("300 ", ods.Login("alice", "secret"));
			Assert.StartsWith("225 ", ods.Login("alice", "new"));
			ods.Disconnect();
			server.Stop();
		}

		[Fact]
		public void WrongPasswordIsRefusedAndNothingIsUpdated()
		{
			ODSServer.Server server = new ODSServer.Server(0, "alice", "secret");
			server.Start();
			ODS ods = new ODS();
			ods.Connection("127.0.0.1", server.Port);

			Assert.StartsWith("300 ", ods.Login("alice", "guess"));
			// The failed LOGIN cleared the session's user, so ADDRR is refused; the client returns
			// that reply rather than throwing.
			Assert.Equal("300 Not logged in", ods.UpdateARecord("home.example.test", "198.51.100.1"));
			ods.Disconnect();
			server.Stop();
		}
	}
}
