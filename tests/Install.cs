using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ALTEREL.ODSWrapper;
using ALTEREL.XMLSettings;
using Xunit;

// The tests share settings.xml and ODS.log beside the test program, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ALTEREL.ODSTests
{
	/// <summary>
	/// The test program's folder, which stands in for the install folder.
	/// </summary>
	public static class Install
	{
		public static string Folder
		{
			get { return Application.StartupPath; }
		}

		/// <summary>
		/// Puts back the shipped settings.xml with the given node values, and empties ODS.log.
		/// </summary>
		public static void Reset(params string[] nodeValues)
		{
			File.Copy(Path.Combine(Folder, "shipped", "settings.xml"), Path.Combine(Folder, "settings.xml"), true);
			Settings settings = new Settings(Folder, "settings.xml");
			for (int i = 0; i < nodeValues.Length; i += 2)
			{
				// Passwords are stored encrypted, as ODS Manager saves them.
				if (nodeValues[i].EndsWith("Password"))
				{
					Assert.True(settings.SetProtectedNode("//" + nodeValues[i], nodeValues[i + 1]));
				}
				else
				{
					Assert.True(settings.SetNode("//" + nodeValues[i], nodeValues[i + 1]));
				}
			}
			settings.WriteToFile();
			File.Delete(Path.Combine(Folder, "ODS.log"));
		}

		public static string Setting(string node)
		{
			return new Settings(Folder, "settings.xml").LoadNode("//" + node);
		}

		public static string Log()
		{
			string path = Path.Combine(Folder, "ODS.log");
			return File.Exists(path) ? File.ReadAllText(path) : "";
		}

		/// <summary>
		/// Waits up to ten seconds for the condition.
		/// </summary>
		public static bool WaitFor(Func<bool> condition)
		{
			for (int i = 0; i < 100 && !condition(); i++)
			{
				Thread.Sleep(100);
			}
			return condition();
		}

		/// <summary>
		/// A loopback port that nothing listens on.
		/// </summary>
		public static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		/// <summary>
		/// The records that the stand-in server holds for alice, as LISTRR lists them.
		/// </summary>
		public static string Records(ODSServer.Server server)
		{
			ODS ods = new ODS();
			ods.Connection("127.0.0.1", server.Port);
			ods.Login("alice", "secret");
			return ods.ListRR();
		}

		public static object Get(object target, string field)
		{
			return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
		}

		public static void Call(object target, string method, params object[] args)
		{
			target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
		}
	}

	/// <summary>
	/// Serves the router stand-in pages (router/ beside the test program) on 127.0.0.1 and keeps
	/// the paths asked for.
	/// </summary>
	public class RouterPages : IDisposable
	{
		private HttpListener _Listener = new HttpListener();
		public readonly List<string> Asked = new List<string>();
		public readonly string Url;

		public RouterPages()
		{
			Url = "http://127.0.0.1:" + Install.FreePort() + "/";
			_Listener.Prefixes.Add(Url);
			_Listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		private void Serve()
		{
			try
			{
				while (true)
				{
					HttpListenerContext context = _Listener.GetContext();
					string path = context.Request.Url.AbsolutePath;
					lock (Asked)
					{
						Asked.Add(path);
					}
					byte[] page = File.ReadAllBytes(Path.Combine(Install.Folder, "router" + path));
					context.Response.OutputStream.Write(page, 0, page.Length);
					context.Response.Close();
				}
			}
			catch
			{
			}
		}

		public void Dispose()
		{
			_Listener.Close();
		}
	}
}
