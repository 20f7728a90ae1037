/*
 * Opens blocking TCP connections to a bug server host taken from the BUG_SERVER environment
 * variable, using one port for editor clients and another for reporter clients.
 */
using UnityEngine;
using System.Net;
using System.Net.Sockets;
using System;

static public class ServerConnection
{
	[NonSerialized]
	static string domain = Environment.GetEnvironmentVariable("BUG_SERVER") ?? "bugserver.example";

	[NonSerialized]
	static int server_port = 15174;

	[NonSerialized]
	static int developer_port = 15175;

	public static TcpClient EditorConnection()
	{
		// Only the first resolved address is tried, and Connect blocks until it connects or
		// throws.
		IPAddress[] ips = Dns.GetHostAddresses(domain);
		IPEndPoint ipep = new IPEndPoint(ips[0], developer_port);
		TcpClient soc = new TcpClient();
		soc.Connect(ipep);

		return soc;
	}

	public static TcpClient ReporterConnection()
	{
		IPAddress[] ips = Dns.GetHostAddresses(domain);
		IPEndPoint ipep = new IPEndPoint(ips[0], server_port);
		TcpClient soc = new TcpClient();
		soc.Connect(ipep);

		return soc;
	}
}
