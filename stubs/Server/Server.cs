// Stand-in for the courier company's server: the mobile gateway
// https://<Server>/<WebSite>/software/xml/mobile.asp that the handheld program talks to. It
// listens on 127.0.0.1 only, over HTTPS with the certificate it is given (make-cert.sh makes one
// and has Mono trust it), and answers POSTs to /<WebSite>/software/xml/mobile.asp, WebSite being
// the one in its data file. It reads the raw body (never form-decoded); the command is the body's
// first "|" field and the query string is ignored. Gateway.cs does the commands.
//
// Usage: mono Server.exe <port> <cert.pfx> <pfx-password> <data.txt> <working-copy.txt>
// The data is read from the working copy when it exists, otherwise from data.txt, and is written
// to the working copy after every change, so data.txt itself is never modified.
//
// Data file: one record a line, "#" lines and blank lines skipped. The first "|" field is the
// record type. "paramset", "form" and "element" lines hold one record in the protocol's own
// format after the type. In all other lines the fields are split on "|" and each has "%", "|",
// CR and LF written as %25, %7C, %0D and %0A; text is stored plain (not MobileEncoded). A
// shorter line gets the missing trailing fields as "". Types and fields:
//   site      WebSite|SiteName|MinVersion (clients older than MinVersion get the 403 reply)
//   driver    DriverID|DriverCode|Password|ParamSetID|MaxLogins (0 any)|LoginFormIDs (!-list)
//   session   UserGUID|DriverID|ManifestID (the manifest last opened)
//   paramset  paramSet|id|parentId|version~... as ParameterSet.save takes it
//   customer  CustomerID|Code|Name|ParamSetID (-1 none)|LabelAuth|LabelAlias
//   location  LocationID|Name|Address|City|State|Zip|Zone|Latitude|Longitude|ShipToCode
//   manifest  ManifestID|DriverID|Route|ShipDate|Status (A/C/D)|OutServiceDateTime|EndMileage
//   job       JobID|JobNumber|OrderID|OrderNumber|CustomerID|Service|OrderPriorityID|Caller|
//             CallerPhone|Description|OrderNotes|JobStatus
//   jobstop   JobStopID|JobID|JobStopSeq|StopType|LocationID|ManifestID ("" not assigned)|
//             ManifestSeq|ScheduledDate|ScheduledTime|Status|Room|See|Phone|Auth|Note|
//             DriverNotes|Pieces|Weight|PodRequired|CodAmount|EarlyDate|EarlyTime|LateDate|
//             LateTime|Forms (JobStopItem field 65)|then what the driver sent: ArriveDateTime|
//             ArriveDateTimeSource|DepartDateTime|DepartDateTimeSource|PodName|PodSign|
//             PodDateTime|WaitTime|LateEventType|LateEventNote (MobileEncoded, as sent)
//   piece     JobStopID|the PieceItem record ("+" fields, MobileEncoded)
//   form      formID|enc(name)|elementID!elementID
//   element   elemID|enc(name)|enc(label)|editType|values|checkUnit|checkValue|message
//   doc       OrderFileID|OrderID|Filename|Description|base64 content
//   message   MessageID|DriverID|Status (N/U/R/X)|Timestamp|Text|Type|Direction (in: from
//             dispatch, out: from the driver)|ReplyToMessageID
//   event     Kind|DriverID|Received|Item (as sent); kinds are the update item types plus
//             reject, alertdispatch and log
//   file      FileID|Type|IDs|Sequence|Extra|Received|base64 content (putfile)
//   removed   ManifestID|JobStopID|JobID (rejected or moved off that manifest)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

class Server
{
	static Data data;
	static X509Certificate2 certificate;

	static int Main(string[] args)
	{
		if (args.Length < 5)
		{
			Console.Error.WriteLine("usage: Server.exe <port> <cert.pfx> <pfx-password> <data.txt> <working-copy.txt>");
			return 2;
		}
		int port = int.Parse(args[0]);
		certificate = new X509Certificate2(args[1], args[2]);
		data = new Data(File.Exists(args[4]) ? args[4] : args[3], args[4]);
		Gateway gateway = new Gateway(data);

		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Console.WriteLine("Listening on https://127.0.0.1:" + port + "/" + data.first("site")[1] + "/software/xml/mobile.asp");
		while (true)
		{
			TcpClient client = listener.AcceptTcpClient();
			ThreadPool.QueueUserWorkItem(delegate { serve(client, gateway); });
		}
	}

	/// <summary>
	/// One request per connection; the reply closes it.
	/// </summary>
	static void serve(TcpClient client, Gateway gateway)
	{
		try
		{
			using (client)
			using (SslStream ssl = new SslStream(client.GetStream(), false))
			{
				ssl.AuthenticateAsServer(certificate, false, SslProtocols.Tls12, false);
				string[] requestLine = readLine(ssl).Split(' ');
				int length = 0;
				bool bContinue = false;
				for (string header = readLine(ssl); header.Length > 0; header = readLine(ssl))
				{
					int colon = header.IndexOf(':');
					string name = (colon > 0) ? header.Substring(0, colon).Trim().ToLowerInvariant() : "";
					string value = (colon > 0) ? header.Substring(colon + 1).Trim() : "";
					if (name == "content-length")
						length = int.Parse(value);
					else if (name == "expect" && value.ToLowerInvariant() == "100-continue")
						bContinue = true;
				}
				if (bContinue)
					write(ssl, Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
				byte[] body = new byte[length];
				for (int n = 0; n < length; )
				{
					int read = ssl.Read(body, n, length - n);
					if (read <= 0)
						break;
					n += read;
				}

				string path = (requestLine.Length > 1) ? requestLine[1].Split('?')[0] : "";
				string text = Encoding.GetEncoding("ISO-8859-1").GetString(body);
				Reply reply;
				if (requestLine[0] != "POST" || !path.Equals("/" + data.first("site")[1] + "/software/xml/mobile.asp", StringComparison.OrdinalIgnoreCase))
					reply = new Reply(404, "Not Found", "");
				else
					reply = gateway.handle(text);
				Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + path + " " + text.Split('|')[0] + " -> " + reply.status + " " + reply.phrase);

				string head = "HTTP/1.1 " + reply.status + " " + reply.phrase + "\r\nContent-Type: " + reply.contentType
					+ "\r\nContent-Length: " + reply.body.Length + "\r\nConnection: close\r\n\r\n";
				write(ssl, Encoding.ASCII.GetBytes(head));
				write(ssl, reply.body);
			}
		}
		catch (Exception e)
		{
			Console.Error.WriteLine("connection failed: " + e.Message);
		}
	}

	static string readLine(Stream s)
	{
		StringBuilder sb = new StringBuilder();
		for (int c = s.ReadByte(); c >= 0 && c != '\n'; c = s.ReadByte())
		{
			if (c != '\r')
				sb.Append((char)c);
		}
		return sb.ToString();
	}

	static void write(Stream s, byte[] bytes)
	{
		s.Write(bytes, 0, bytes.Length);
		s.Flush();
	}
}

class Reply
{
	public int status;
	public string phrase;
	public string contentType = "text/plain; charset=utf-8";
	public byte[] body;

	public Reply(int status, string phrase, string text)
	{
		this.status = status;
		this.phrase = phrase;
		body = Encoding.UTF8.GetBytes(text);
	}

	public Reply(byte[] bytes)
	{
		status = 200;
		phrase = "OK";
		contentType = "application/octet-stream";
		body = bytes;
	}
}

/// <summary>
/// The records of the data file (see the top of this file), each a string[] whose [0] is its
/// type.
/// </summary>
class Data
{
	static readonly string[] RAW = { "paramset", "form", "element" };
	static readonly Dictionary<string, int> WIDTH = new Dictionary<string, int> {
		{ "site", 4 }, { "driver", 7 }, { "session", 4 }, { "customer", 7 }, { "location", 11 },
		{ "manifest", 8 }, { "job", 13 }, { "jobstop", 36 }, { "piece", 3 }, { "doc", 6 },
		{ "message", 9 }, { "event", 5 }, { "file", 8 }, { "removed", 4 } };

	public List<string[]> records = new List<string[]>();
	string workingCopy;

	public Data(string path, string workingCopy)
	{
		this.workingCopy = workingCopy;
		foreach (string line in File.ReadAllLines(path))
		{
			if (line.Trim().Length == 0 || line.StartsWith("#"))
				continue;
			int bar = line.IndexOf('|');
			string type = (bar < 0) ? line : line.Substring(0, bar);
			string[] r;
			if (RAW.Contains(type))
				r = new string[] { type, line.Substring(bar + 1) };
			else
				r = line.Split('|').Select(unescape).ToArray();
			int width;
			if (WIDTH.TryGetValue(type, out width) && r.Length < width)
				r = r.Concat(Enumerable.Repeat("", width - r.Length)).ToArray();
			records.Add(r);
		}
	}

	public void save()
	{
		StringBuilder sb = new StringBuilder();
		foreach (string[] r in records)
			sb.Append(RAW.Contains(r[0]) ? r[0] + "|" + r[1] : String.Join("|", r.Select(escape))).Append('\n');
		File.WriteAllText(workingCopy + ".tmp", sb.ToString());
		if (File.Exists(workingCopy))
			File.Delete(workingCopy);
		File.Move(workingCopy + ".tmp", workingCopy);
	}

	static string escape(string s)
	{
		return s.Replace("%", "%25").Replace("|", "%7C").Replace("\r", "%0D").Replace("\n", "%0A");
	}

	static string unescape(string s)
	{
		return s.Replace("%7C", "|").Replace("%0D", "\r").Replace("%0A", "\n").Replace("%25", "%");
	}

	public IEnumerable<string[]> all(string type)
	{
		return records.Where(r => r[0] == type);
	}

	public string[] first(string type)
	{
		return all(type).FirstOrDefault();
	}

	public string[] find(string type, int field, string value)
	{
		return all(type).FirstOrDefault(r => r[field] == value);
	}

	public string[] add(params string[] r)
	{
		records.Add(r);
		return r;
	}

	/// <summary>
	/// One more than the largest number in field of the records of type.
	/// </summary>
	public string nextID(string type, int field)
	{
		long max = 0;
		foreach (string[] r in all(type))
		{
			long n;
			if (long.TryParse(r[field], out n) && n > max)
				max = n;
		}
		return (max + 1).ToString();
	}
}
