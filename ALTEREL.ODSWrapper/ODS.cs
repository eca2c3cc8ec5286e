using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace ALTEREL.ODSWrapper
{
	/// <summary>
	/// Client for the ODS update server: one command a line over TCP, each reply starting with a
	/// three-digit code. A reply whose code is followed by '-' goes on over the next line.
	/// </summary>
	public class ODS
	{
		private TcpClient _Client;
		private StreamReader _Reader;
		private StreamWriter _Writer;

		/// <summary>
		/// True while a connection to the server is open.
		/// </summary>
		public bool IsConnected
		{
			get
			{
				return _Client != null && _Client.Connected;
			}
		}

		/// <summary>
		/// Connects to the server.
		/// </summary>
		/// <param name="server">Server name or address.</param>
		/// <param name="port">TCP port, 7070 by default on the server.</param>
		/// <returns>The server's greeting. A server that cannot be reached throws.</returns>
		public string Connection(string server, int port)
		{
			_Client = new TcpClient(server, port);
			NetworkStream stream = _Client.GetStream();
			_Reader = new StreamReader(stream, Encoding.ASCII);
			_Writer = new StreamWriter(stream, Encoding.ASCII);
			_Writer.NewLine = "\r\n";
			_Writer.AutoFlush = true;
			return ReadReply();
		}

		/// <summary>
		/// Logs in; the server answers 225 when the password is accepted.
		/// </summary>
		public string Login(string username, string password)
		{
			return Command("LOGIN " + username + " " + password);
		}

		/// <summary>
		/// Changes the logged-in user's password; the server checks that both match.
		/// </summary>
		public string ChangePassword(string password, string confirmPassword)
		{
			return Command("PASSWORD " + password + " " + confirmPassword);
		}

		/// <summary>
		/// Adds the host's A record, replacing the one it had; the server answers 795.
		/// </summary>
		public string UpdateARecord(string host, string ip)
		{
			return Command("ADDRR " + host + " A " + ip);
		}

		/// <summary>
		/// Removes the host's A record.
		/// </summary>
		public string DeleteARecord(string host)
		{
			return Command("DELRR " + host + " A");
		}

		/// <summary>
		/// Lists the logged-in user's records, one a line.
		/// </summary>
		public string ListRR()
		{
			return Command("LISTRR");
		}

		/// <summary>
		/// Ends the session and closes the connection.
		/// </summary>
		public string Disconnect()
		{
			string reply = Command("QUIT");
			_Client.Close();
			return reply;
		}

		/// <summary>
		/// Sends one command line and returns the server's reply.
		/// </summary>
		private string Command(string command)
		{
			_Writer.WriteLine(command);
			return ReadReply();
		}

		/// <summary>
		/// Reads a reply up to its last line, the one whose code is not followed by '-'.
		/// </summary>
		private string ReadReply()
		{
			StringBuilder reply = new StringBuilder();
			string line = _Reader.ReadLine();
			while (line != null)
			{
				reply.Append(line);
				if (line.Length < 4 || line[3] != '-')
				{
					return reply.ToString();
				}
				reply.Append(Environment.NewLine);
				line = _Reader.ReadLine();
			}
			throw new IOException("The ODS server closed the connection.");
		}
	}
}
