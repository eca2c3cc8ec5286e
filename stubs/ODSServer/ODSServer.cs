// Stand-in for the ODS update server, which these machines cannot reach. It listens on 127.0.0.1,
// keeps one account (user and password from the command line) and its A records in memory, and
// answers the commands that ALTEREL.ODSWrapper.ODS sends:
//   greeting 100; LOGIN user password 225 or 300; ADDRR host A ip 795; DELRR host A 250 or 301;
//   LISTRR 110 (one "110-" line a record); PASSWORD new confirm 235 or 302; QUIT 200;
//   300 Not logged in before a login, 500 for anything else.
// Usage: ODSServer.exe [port] user password   (port 7070 by default)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ODSServer
{
	/// <summary>
	/// In-memory ODS update server on the loopback address.
	/// </summary>
	public class Server
	{
		private TcpListener _Listener;
		private Dictionary<string, string> _Accounts = new Dictionary<string, string>();
		private Dictionary<string, SortedDictionary<string, string>> _Records = new Dictionary<string, SortedDictionary<string, string>>();

		public Server(int port, string username, string password)
		{
			_Listener = new TcpListener(IPAddress.Loopback, port);
			_Accounts[username] = password;
			_Records[username] = new SortedDictionary<string, string>();
		}

		/// <summary>
		/// The port listened on; a server made with port 0 gets a free one when it starts.
		/// </summary>
		public int Port
		{
			get { return ((IPEndPoint)_Listener.LocalEndpoint).Port; }
		}

		static void Main(string[] args)
		{
			int first = args.Length == 3 ? 1 : 0;
			if (args.Length - first != 2)
			{
				Console.WriteLine("Usage: ODSServer.exe [port] user password");
				return;
			}
			Server server = new Server(first == 1 ? Convert.ToInt32(args[0]) : 7070, args[first], args[first + 1]);
			server.Start();
			Console.WriteLine("ODS server stand-in listening on 127.0.0.1:" + server.Port);
			Thread.Sleep(Timeout.Infinite);
		}

		public void Start()
		{
			_Listener.Start();
			Thread accept = new Thread(Accept);
			accept.IsBackground = true;
			accept.Start();
		}

		public void Stop()
		{
			_Listener.Stop();
		}

		private void Accept()
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = _Listener.AcceptTcpClient();
				}
				catch
				{
					return;
				}
				Thread session = new Thread(() => Session(client));
				session.IsBackground = true;
				session.Start();
			}
		}

		/// <summary>
		/// Greets the client, then answers each command line until QUIT or the connection closes.
		/// </summary>
		private void Session(TcpClient client)
		{
			try
			{
				NetworkStream stream = client.GetStream();
				StreamReader reader = new StreamReader(stream, Encoding.ASCII);
				StreamWriter writer = new StreamWriter(stream, Encoding.ASCII);
				writer.NewLine = "\r\n";
				writer.AutoFlush = true;
				writer.WriteLine("100 ODS server ready");
				string user = null;
				string line = reader.ReadLine();
				while (line != null)
				{
					string[] words = line.Trim().Split(' ');
					writer.WriteLine(Reply(words, ref user));
					if (words[0].ToUpperInvariant() == "QUIT")
					{
						break;
					}
					line = reader.ReadLine();
				}
			}
			catch (IOException)
			{
			}
			client.Close();
		}

		/// <summary>
		/// Carries out one command for the session's logged-in user and returns the reply.
		/// </summary>
		private string Reply(string[] words, ref string user)
		{
			lock (_Accounts)
			{
				string command = words[0].ToUpperInvariant();
				string password;
				if (command == "QUIT")
				{
					return "200 Goodbye";
				}
				if (command == "LOGIN")
				{
					user = null;
					if (words.Length == 3 && _Accounts.TryGetValue(words[1], out password) && password == words[2])
					{
						user = words[1];
						return "225 Login accepted for " + user;
					}
					return "300 Login refused";
				}
				if (user == null)
				{
					return "300 Not logged in";
				}
				SortedDictionary<string, string> records = _Records[user];
				if (command == "ADDRR" && words.Length == 4 && words[2] == "A")
				{
					records[words[1]] = words[3];
					return "795 Record added: " + words[1] + " A " + words[3];
				}
				if (command == "DELRR" && words.Length == 3 && words[2] == "A")
				{
					if (records.Remove(words[1]))
					{
						return "250 Record deleted: " + words[1] + " A";
					}
					return "301 No A record for " + words[1];
				}
				if (command == "LISTRR" && words.Length == 1)
				{
					StringBuilder list = new StringBuilder();
					foreach (KeyValuePair<string, string> record in records)
					{
						list.Append("110-" + record.Key + " A " + record.Value + "\r\n");
					}
					return list + "110 " + records.Count + " record(s)";
				}
				if (command == "PASSWORD" && words.Length == 3)
				{
					if (words[1] != words[2])
					{
						return "302 Passwords do not match";
					}
					_Accounts[user] = words[1];
					return "235 Password changed";
				}
				return "500 Unknown command";
			}
		}
	}
}
