// The commands of the courier server stand-in (see Server.cs), acting on its data. The request
// and reply formats are those HttpHandler documents (comalmevan/src/mobile/data), plus the
// commands the handheld program builds elsewhere: getparamsets and getsupforms
// (ApplicationData), getfile (order documents), getmessagesq (MessageHandler), gettime
// (WindowsMobileDevice), sendmessage (ApplicationData's remote log) and putfile (PhotoInfo).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Answers the body of one gateway request: handle splits it on "|", lowercases the first field as
/// the command, and holds the lock on the shared Data for the whole request, so requests run one at
/// a time. Every command but login first needs the second field to name a session record, otherwise
/// it gets a 440 reply. The commands read and change the Data records in place as string arrays,
/// and handle writes the data file after each request, even one that threw. A thrown exception,
/// like any other failure handled here, comes back as status 200 with "Error: " text. enc and dec
/// swap the separators ! ~ ^ + | and newline for \x01 to \x06 inside reply and request fields.
/// </summary>
class Gateway
{
	const string SERVER_VERSION = "2105100000";
	const string DATE_TIME = "MM/dd/yyyy HH:mm:ss";

	// jobstop fields
	const int JS_ID = 1, JS_JOB = 2, JS_SEQ = 3, JS_TYPE = 4, JS_LOC = 5, JS_MANIFEST = 6, JS_MSEQ = 7, JS_STATUS = 10, JS_FORMS = 25, JS_ARRIVE = 26;

	Data data;

	public Gateway(Data data)
	{
		this.data = data;
	}

	public Reply handle(string body)
	{
		lock (data)
		{
			string[] f = body.Split('|');
			Reply reply;
			try
			{
				reply = dispatch(f[0].Trim().ToLowerInvariant(), f);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
				reply = error("Bad request: " + e.Message);
			}
			data.save();
			return reply;
		}
	}

	Reply dispatch(string cmd, string[] f)
	{
		if (cmd == "login")
			return login(f);

		string[] session = (f.Length > 1) ? data.find("session", 1, f[1]) : null;
		if (session == null)
			return new Reply(440, "Session Expired; Please log in again", "");
		string[] driver = data.find("driver", 1, session[2]);

		switch (cmd)
		{
			case "logout":
				data.records.Remove(session);
				return ok("OK");
			case "gettime":
				return ok("OK|" + DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss"));
			case "getparamsets":
				return ok(String.Join("^", f.Skip(3).Select(id => paramSet(id)).Where(p => p != null)));
			case "getsupforms":
				return ok(forms(f.Skip(2)));
			case "getloginforms":
				return ok(forms(driver[6].Split(new char[] { '!' }, StringSplitOptions.RemoveEmptyEntries)));
			case "getmanifests":
				return getManifests(f);
			case "createmanifest":
				return createManifest(session, driver, f);
			case "closemanifest":
				return closeManifest(session, f);
			case "getstops":
				if (data.find("manifest", 1, f[2]) == null)
					return error("Manifest " + f[2] + " not found");
				session[3] = f[2];
				return ok(stops(f[2]));
			case "updatedata":
				for (int i = 2; i + 1 < f.Length; i += 2)
					apply(session, f[i], f[i + 1]);
				return ok(session[3].Length > 0 ? stops(session[3]) : "OK");
			case "getmessagesq":
				for (int i = 4; i + 1 < f.Length; i += 2)
					apply(session, f[i], f[i + 1]);
				return ok(messages(session[2], f[3]));
			case "sendmessage":
				data.add("event", "log", session[2], now(), String.Join("|", f.Skip(2)));
				return ok("OK");
			case "rejectjobs":
				return ok(reject(session, f[2], f[3]));
			case "alertdispatch":
				data.add("event", "alertdispatch", session[2], now(), f[2] + "!" + f[3]);
				return ok("OK");
			case "optimizemanifest":
				return optimize(session, f[2]);
			case "geteventrefs":
				return ok(eventRefs(dec(f[3])));
			case "putfile":
				return putFile(f);
			case "getfile":
				return getFile(f[2], f[3]);
			case "activatelicense":
				return error("License activation is not available for this account");
		}
		return error("Unknown command " + cmd);
	}

	// *** LOGIN AND MANIFESTS ***

	/// <summary>
	/// login|enc(UserName)|enc(Password)|enc(WebSite)|DeviceID|Version|Platform|Provision
	/// </summary>
	Reply login(string[] f)
	{
		string[] site = data.first("site");
		long version, minVersion;
		if (long.TryParse(site[3], out minVersion) && (!long.TryParse(f[5], out version) || version < minVersion))
			return new Reply(403, "The courier company you are using this app for requires a newer version to be used.  Please upgrade ecMobile to continue using it", "");

		string user = dec(f[1]);
		string[] driver = driverByCode(user);
		if (driver == null || driver[3] != dec(f[2]))
			return error("Invalid UserName or Password");
		int maxLogins;
		if (int.TryParse(driver[5], out maxLogins) && maxLogins > 0 && data.all("session").Count(s => s[2] == driver[1]) >= maxLogins)
			return new Reply(409, "Exceeded the number of concurrent logins allowed for this user", "");

		string guid = Guid.NewGuid().ToString("B").ToUpperInvariant();
		data.add("session", guid, driver[1], "");

		StringBuilder sb = new StringBuilder(guid + "|" + driver[1] + "|" + enc(driver[2]) + "|" + driver[4] + "|" + SERVER_VERSION + "|" + enc(site[2]));
		// the driver's set and its parents, up to set 0
		for (string id = driver[4]; id.Length > 0; )
		{
			string record = paramSet(id);
			if (record == null)
				break;
			sb.Append("^").Append(record);
			string[] header = record.Split('~')[0].Split('|');
			id = (id == "0") ? "" : header[2];
		}
		return ok(sb.ToString());
	}

	string paramSet(string id)
	{
		string[] p = data.all("paramset").FirstOrDefault(r => r[1].Split('~')[0].Split('|')[1] == id);
		return (p == null) ? null : p[1];
	}

	string[] driverByCode(string code)
	{
		return data.all("driver").FirstOrDefault(d => d[2].Equals(code, StringComparison.OrdinalIgnoreCase));
	}

	/// <summary>
	/// For 0 DriverID, 1 driver code, 2 route.
	/// </summary>
	IEnumerable<string[]> manifestsFor(string forType, string value)
	{
		if (forType == "2")
			return data.all("manifest").Where(m => m[3].Equals(value, StringComparison.OrdinalIgnoreCase));
		string[] d = (forType == "1") ? driverByCode(value) : data.find("driver", 1, value);
		string driverID = (d == null) ? "" : d[1];
		return data.all("manifest").Where(m => m[2] == driverID);
	}

	Reply getManifests(string[] f)
	{
		IEnumerable<string[]> list = manifestsFor(f[2], dec(f[3])).Where(m => m[5] != "D");
		return ok(String.Join("~", list.Select(manifestEntry)));
	}

	string manifestEntry(string[] m)
	{
		int jobs = data.all("jobstop").Where(js => js[JS_MANIFEST] == m[1]).Select(js => js[JS_JOB]).Distinct().Count();
		return m[1] + "|" + m[4] + "|" + m[5] + "|" + jobs + "|" + enc(m[3]);
	}

	Reply createManifest(string[] session, string[] driver, string[] f)
	{
		string value = dec(f[3]);
		string driverID = driver[1], route = "";
		if (f[2] == "2")
			route = value;
		else if (f[2] == "1")
		{
			string[] d = driverByCode(value);
			if (d == null)
				return error("Driver " + value + " not found");
			driverID = d[1];
		}
		string[] m = data.add("manifest", data.nextID("manifest", 1), driverID, route, DateTime.Now.ToString("MM/dd/yyyy"), "A", "", "");
		session[3] = m[1];
		return ok(manifestEntry(m));
	}

	/// <summary>
	/// closemanifest|UserGUID|ManifestID|OutServiceDateTime|enc(EndMileage)
	/// </summary>
	Reply closeManifest(string[] session, string[] f)
	{
		string[] m = data.find("manifest", 1, f[2]);
		if (m == null)
			return error("Manifest " + f[2] + " not found");
		m[5] = "C";
		m[6] = f[3];
		m[7] = dec(f[4]);
		if (session[3] == m[1])
			session[3] = "";
		return ok("OK");
	}

	// *** THE STOPS REPLY ***

	/// <summary>
	/// The sections ApplicationData.getStopsByManifest reads (JobStopItem, JobInfo, Dictionary
	/// and the others document their records): [0] dictionary tables 0, 1, 2, 4, 5, 6 and the
	/// job stops, [1] removed job stops, [2] jobs, [3] removed jobs, [4] parameter set versions,
	/// [5] forms (IDs only, got with getsupforms), [6] elements, [7] order documents, [8] tables
	/// 3, 7, 8. The dictionary keys are the LocationID for the place tables, the CustomerID for
	/// 7 and 8, and the service's place in this reply for 6.
	/// </summary>
	string stops(string manifestID)
	{
		List<string[]> jobStops = data.all("jobstop").Where(js => js[JS_MANIFEST] == manifestID).OrderBy(js => num(js[JS_MSEQ])).ToList();
		List<string> jobIDs = jobStops.Select(js => js[JS_JOB]).Distinct().ToList();
		List<string[]> jobs = jobIDs.Select(id => data.find("job", 1, id)).Where(j => j != null).ToList();
		List<string[]> jobsJobStops = data.all("jobstop").Where(js => jobIDs.Contains(js[JS_JOB])).ToList();
		List<string[]> locations = jobsJobStops.Select(js => js[JS_LOC]).Distinct().Select(id => data.find("location", 1, id)).Where(l => l != null).ToList();
		List<string[]> customers = jobs.Select(j => data.find("customer", 1, j[5])).Where(c => c != null).Distinct().ToList();
		List<string> services = jobs.Select(j => j[6]).Distinct().ToList();
		string[] manifest = data.find("manifest", 1, manifestID);

		Func<IEnumerable<string[]>, int, string> table = (rows, field) => String.Join("|", rows.Select(r => r[1] + "!" + enc(r[field])));
		StringBuilder sb = new StringBuilder();
		sb.Append(table(locations, 2)).Append("~").Append(table(locations, 3)).Append("~").Append(table(locations, 4)).Append("~")
			.Append(table(locations, 6)).Append("~").Append(table(locations, 7)).Append("~")
			.Append(String.Join("|", services.Select((s, i) => (i + 1) + "!" + enc(s))));
		foreach (string[] js in jobStops)
			sb.Append("~").Append(jobStopRecord(js, jobsJobStops, services));

		// [1] and [3]: what was taken off this manifest and is not on it again
		List<string[]> removed = data.all("removed").Where(r => r[1] == manifestID && !jobStops.Any(js => js[JS_ID] == r[2])).ToList();
		sb.Append("^").Append(String.Join("~", removed.Select(r => r[2]).Distinct()));

		sb.Append("^");
		for (int i = 0; i < jobs.Count; i++)
		{
			string[] j = jobs[i];
			List<string[]> own = jobsJobStops.Where(js => js[JS_JOB] == j[1]).OrderBy(js => num(js[JS_SEQ])).ToList();
			sb.Append(i > 0 ? "~" : "").Append(j[1] + "!" + j[2] + "!" + (i + 1) + "!" + j[12] + "!" + j[3] + "!" + j[4] + "!"
				+ data.all("job").Count(o => o[3] == j[3]) + "!" + own.Count);
			foreach (string[] js in own)
			{
				string l = js[JS_LOC];
				sb.Append("!").Append(js[JS_MANIFEST] == manifestID ? js[JS_ID] : String.Join("|", new string[] {
					js[JS_ID], js[JS_JOB], js[JS_TYPE], js[8], js[9], js[JS_STATUS], l, l, l, l, l, js[JS_MSEQ], js[JS_SEQ], l }));
			}
			sb.Append("!").Append(manifest == null ? "" : manifest[3]);
		}

		sb.Append("^").Append(String.Join("~", removed.Select(r => r[3]).Distinct().Where(id => !jobIDs.Contains(id))));
		sb.Append("^").Append(String.Join("~", data.all("paramset").Select(p => p[1].Split('~')[0].Split('|')).Select(h => h[1] + "|" + h[3])));
		sb.Append("^").Append(String.Join("~", jobStops.SelectMany(js => js[JS_FORMS].Split('!')).Where(x => x.Length > 0).Select(x => dec(x.Split('+')[0])).Distinct()));
		sb.Append("^");
		sb.Append("^").Append(String.Join("~", data.all("doc").Where(d => jobs.Any(j => j[3] == d[2])).Select(d =>
			d[1] + "|" + enc(d[3]) + "|" + md5(Convert.FromBase64String(d[5])) + "|" + enc(d[4]) + "|" + jobs.First(j => j[3] == d[2])[4] + "|" + d[2])));
		sb.Append("^").Append(table(locations, 5)).Append("~").Append(table(customers, 5)).Append("~").Append(table(customers, 6));
		return sb.ToString();
	}

	/// <summary>
	/// The 67 fields of a JobStopItem record.
	/// </summary>
	string jobStopRecord(string[] js, List<string[]> jobsJobStops, List<string> services)
	{
		string[] job = data.find("job", 1, js[JS_JOB]) ?? new string[13].Select(x => "").ToArray();
		string[] loc = data.find("location", 1, js[JS_LOC]) ?? new string[11].Select(x => "").ToArray();
		string[] customer = data.find("customer", 1, job[5]);
		List<string[]> order = jobsJobStops.Where(o => o[JS_JOB] == js[JS_JOB]).ToList();
		string l = js[JS_LOC];
		string[] v = {
			js[JS_ID], js[JS_JOB], js[JS_TYPE], js[8], js[9], js[JS_STATUS], l, l, l, l, l, js[JS_MSEQ], js[JS_SEQ], l,
			(services.IndexOf(job[6]) + 1).ToString(), job[2], job[4], "", job[7],
			order.Where(o => o[JS_TYPE] == "P").Sum(o => dbl(o[17])).ToString(CultureInfo.InvariantCulture),
			order.Where(o => o[JS_TYPE] == "P").Sum(o => dbl(o[18])).ToString(CultureInfo.InvariantCulture),
			order.Count.ToString(), job[11],
			(customer == null) ? "-1" : customer[1], (customer == null) ? "" : customer[2], (customer == null) ? "" : customer[3],
			loc[10], (customer == null) ? "-1" : customer[4], "", job[8], job[9],
			js[13], js[11], js[12], js[14], job[10], js[15], js[16], js[17], js[18], "", "0", js[20], "0", js[19],
			js[21], js[22], js[23], js[24], "", loc[8], loc[9],
			"", js[26], js[27], js[28], js[29], js[30], js[31], "", js[32], js[33], js[34] };
		IEnumerable<string> pieces = data.all("piece").Where(p => p[1] == js[JS_ID]).Select(p => p[2]);
		return String.Join("|", v.Select(enc)) + "|" + js[35] + "||" + js[JS_FORMS] + "|" + String.Join("!", pieces);
	}

	// *** UPDATES ***

	/// <summary>
	/// One "|type|item" pair of updatedata (and the queued texts of getmessagesq).
	/// </summary>
	void apply(string[] session, string type, string item)
	{
		string driverID = session[2];
		string[] p = item.Split('!');
		switch (type)
		{
			case "jobstop":
			{
				// JobStopID!Status!ArriveDateTime!enc(source)!DepartDateTime!enc(source)!enc(PodName)!
				// enc(PodSign)!PodDateTime!WaitTime!enc(LateEventType)!LateEventNote
				string[] js = data.find("jobstop", JS_ID, p[0]);
				if (js != null)
				{
					js[JS_STATUS] = p[1];
					for (int i = 2; i < 11; i++)
						js[JS_ARRIVE + i - 2] = dec(p[i]);
					js[35] = p[11];
				}
				break;
			}
			case "piece":
			{
				string[] pf = item.Split('+');
				pf[4] = "";
				pf[15] = "";
				string record = String.Join("+", pf);
				string jobStopID = dec(pf[13]);
				string[] piece = data.all("piece").FirstOrDefault(r => r[1] == jobStopID && dec(r[2].Split('+')[0]) == dec(pf[0]));
				if (piece != null)
					piece[2] = record;
				else
					data.add("piece", jobStopID, record);
				break;
			}
			case "selfassign":
				// ManifestID!type!note!enc(ref)!occurred!source!container: the scanned piece's or
				// order's job goes onto the manifest
				data.add("event", type, driverID, now(), item);
				assign(p[0], dec(p[3]));
				break;
			case "addstops":
				foreach (string orderNumber in p.Where(x => x.Length > 0))
					assign(session[3], dec(orderNumber));
				break;
			case "resequence":
				for (int i = 0; i < p.Length; i++)
				{
					string[] js = data.find("jobstop", JS_ID, p[i]);
					if (js != null && js[JS_MANIFEST] == session[3])
						js[JS_MSEQ] = (i + 1).ToString();
				}
				break;
			case "readmessage":
			case "clearmessage":
			{
				string[] m = data.find("message", 1, p[0]);
				if (m != null && m[2] == driverID)
					m[3] = (type == "readmessage") ? "R" : "X";
				break;
			}
			case "mobilemessage":
				data.add("message", data.nextID("message", 1), driverID, "N", now(), dec(p[0]), "2", "out", (p.Length > 1) ? p[1] : "");
				break;
			default:
				// event, supformevent, supformanswers, adhoc, manifestmap: kept as sent
				data.add("event", type, driverID, now(), item);
				break;
		}
	}

	/// <summary>
	/// Puts the job of the piece, container, order or job number reference on the manifest,
	/// except its completed job stops.
	/// </summary>
	void assign(string manifestID, string reference)
	{
		if (data.find("manifest", 1, manifestID) == null)
			return;
		HashSet<string> jobIDs = new HashSet<string>();
		foreach (string[] piece in data.all("piece"))
		{
			string[] pf = piece[2].Split('+');
			if (dec(pf[0]) == reference || (pf.Length > 8 && dec(pf[8]) == reference))
			{
				string[] js = data.find("jobstop", JS_ID, piece[1]);
				if (js != null)
					jobIDs.Add(js[JS_JOB]);
			}
		}
		foreach (string[] j in data.all("job").Where(j => j[4] == reference || j[2] == reference))
			jobIDs.Add(j[1]);

		foreach (string[] js in data.all("jobstop").Where(js => jobIDs.Contains(js[JS_JOB]) && js[JS_STATUS] != "C" && js[JS_MANIFEST] != manifestID).ToList())
		{
			if (js[JS_MANIFEST].Length > 0)
				data.add("removed", js[JS_MANIFEST], js[JS_ID], js[JS_JOB]);
			data.records.RemoveAll(r => r[0] == "removed" && r[1] == manifestID && r[2] == js[JS_ID]);
			js[JS_MSEQ] = (data.all("jobstop").Where(o => o[JS_MANIFEST] == manifestID).Select(o => num(o[JS_MSEQ])).DefaultIfEmpty(0).Max() + 1).ToString();
			js[JS_MANIFEST] = manifestID;
		}
	}

	/// <summary>
	/// The rejected job stops go back to dispatch and are listed as removed from the manifest.
	/// </summary>
	string reject(string[] session, string manifestID, string jobStopIDs)
	{
		foreach (string id in jobStopIDs.Split('!'))
		{
			string[] js = data.find("jobstop", JS_ID, id);
			if (js != null && js[JS_MANIFEST] == manifestID)
			{
				data.add("removed", manifestID, id, js[JS_JOB]);
				data.add("event", "reject", session[2], now(), id);
				js[JS_MANIFEST] = "";
				js[JS_MSEQ] = "";
				js[JS_STATUS] = "N";
			}
		}
		return stops(manifestID);
	}

	/// <summary>
	/// Orders the open job stops by their scheduled time after the completed ones, and tells the
	/// driver with a type 6 message.
	/// </summary>
	Reply optimize(string[] session, string manifestID)
	{
		if (data.find("manifest", 1, manifestID) == null)
			return error("Manifest " + manifestID + " not found");
		List<string[]> jobStops = data.all("jobstop").Where(js => js[JS_MANIFEST] == manifestID)
			.OrderBy(js => js[JS_STATUS] == "C" ? 0 : 1)
			.ThenBy(js => js[JS_STATUS] == "C" ? num(js[JS_MSEQ]) : 0)
			.ThenBy(js => scheduled(js))
			.ThenBy(js => num(js[JS_MSEQ])).ToList();
		for (int i = 0; i < jobStops.Count; i++)
			jobStops[i][JS_MSEQ] = (i + 1).ToString();
		data.add("message", data.nextID("message", 1), session[2], "N", now(), "Manifest " + manifestID + " was optimized. Please UPDATE to get the new stop order.", "6", "in", "");
		return ok("OK");
	}

	// *** MESSAGES, EVENT REFERENCES, FILES ***

	/// <summary>
	/// The dispatcher's messages to the driver newer than lastMessageID, newest first, each
	/// id|status|timestamp|text|type. New ones are handed out once as "N", then count as unread;
	/// the notices the handheld does not keep (5 new jobs, 6 optimization) go only while new.
	/// </summary>
	string messages(string driverID, string lastMessageID)
	{
		long last = num(lastMessageID);
		List<string[]> list = data.all("message").Where(m => m[2] == driverID && m[7] == "in" && m[3] != "X" && num(m[1]) > last && (m[6] == "2" || m[3] == "N"))
			.OrderByDescending(m => num(m[1])).ToList();
		string reply = String.Join("~", list.Select(m => m[1] + "|" + m[3] + "|" + m[4] + "|" + m[5].Replace('|', ' ').Replace('~', ' ').Replace('^', ' ') + "|" + m[6]));
		foreach (string[] m in list.Where(m => m[3] == "N"))
			m[3] = "U";
		return reply;
	}

	/// <summary>
	/// Table 0 of the event references: per container (first field, "" none) its pieces, each
	/// enc(ref)!eventTypeID+eventTypeID (events already recorded for it)!enc(route)!manifest!
	/// enc(driver code).
	/// </summary>
	string eventRefs(string filter)
	{
		Dictionary<string, string> eventTypeIDs = new Dictionary<string, string>();
		string set0 = paramSet("0");
		string[] sections = (set0 == null) ? new string[0] : set0.Split('~');
		if (sections.Length > 6)
		{
			foreach (string et in sections[6].Split('|').Where(x => x.Length > 0))
				eventTypeIDs[et.Split('+')[1]] = et.Split('+')[0];
		}

		Dictionary<string, List<string>> containers = new Dictionary<string, List<string>>();
		HashSet<string> listed = new HashSet<string>();
		foreach (string[] piece in data.all("piece"))
		{
			string[] pf = piece[2].Split('+');
			string reference = dec(pf[0]);
			string[] js = data.find("jobstop", JS_ID, piece[1]);
			// a piece is listed once, by the first of its job stops still open
			if (js == null || js[JS_STATUS] == "C" || reference.IndexOf(filter, StringComparison.OrdinalIgnoreCase) < 0 || !listed.Add(reference))
				continue;
			string container = (pf.Length > 8) ? dec(pf[8]) : "";
			IEnumerable<string> done = data.all("event").Where(e => e[1] == "event").Select(e => e[4].Split('!'))
				.Where(e => e.Length > 3 && dec(e[3]) == reference && eventTypeIDs.ContainsKey(dec(e[1]))).Select(e => eventTypeIDs[dec(e[1])]).Distinct();
			string[] m = data.find("manifest", 1, js[JS_MANIFEST]);
			string[] driver = (m == null) ? null : data.find("driver", 1, m[2]);
			if (!containers.ContainsKey(container))
				containers[container] = new List<string>();
			containers[container].Add(enc(reference) + "!" + String.Join("+", done) + "!" + enc(m == null ? "" : m[3]) + "!" + js[JS_MANIFEST]
				+ "!" + enc(driver == null ? "" : driver[2]));
		}
		return String.Join("~", containers.Select(c => enc(c.Key) + "|" + String.Join("|", c.Value)));
	}

	/// <summary>
	/// The forms (full records) with their elements: forms "^" elements.
	/// </summary>
	string forms(IEnumerable<string> formIDs)
	{
		List<string> list = formIDs.Select(id => data.all("form").FirstOrDefault(r => r[1].Split('|')[0] == id)).Where(r => r != null).Select(r => r[1]).ToList();
		HashSet<string> elementIDs = new HashSet<string>(list.SelectMany(r => r.Split('|')[2].Split('!')));
		IEnumerable<string> elements = data.all("element").Select(r => r[1]).Where(r => elementIDs.Contains(r.Split('|')[0]));
		return String.Join("~", list) + "^" + String.Join("~", elements);
	}

	/// <summary>
	/// putfile|UserGUID|Type|IDs|Sequence|base64|data[|extra]; an order document (type 4,
	/// extra enc(filename)) replaces the order's document of that name or is added to the order.
	/// </summary>
	Reply putFile(string[] f)
	{
		string type = f[2], extra = (f.Length > 7) ? f[7] : "", content = f[6];
		if (type == "4")
		{
			string filename = dec(extra);
			string[] doc = data.all("doc").FirstOrDefault(d => d[2] == f[3] && d[3] == filename);
			if (doc == null)
				doc = data.add("doc", data.nextID("doc", 1), f[3], filename, filename, "");
			doc[5] = content;
		}
		else
		{
			data.add("file", data.nextID("file", 1), type, f[3], f[4], extra, now(), content);
		}
		return ok("OK");
	}

	/// <summary>
	/// getfile|UserGUID|FileID|Type: the file's bytes; the order documents are type 4, the
	/// others what putfile stored.
	/// </summary>
	Reply getFile(string fileID, string type)
	{
		string[] r = (type == "4") ? data.find("doc", 1, fileID) : data.find("file", 1, fileID);
		if (r == null)
			return new Reply(404, "Not Found", "");
		return new Reply(Convert.FromBase64String(r[(type == "4") ? 5 : 7]));
	}

	// *** HELPERS ***

	static Reply ok(string text)
	{
		return new Reply(200, "OK", text);
	}

	static Reply error(string text)
	{
		return new Reply(200, "OK", "Error: " + text);
	}

	static string now()
	{
		return DateTime.Now.ToString(DATE_TIME, CultureInfo.InvariantCulture);
	}

	static long num(string s)
	{
		long n;
		return long.TryParse(s, out n) ? n : 0;
	}

	static double dbl(string s)
	{
		double d;
		return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
	}

	static DateTime scheduled(string[] js)
	{
		DateTime d;
		return DateTime.TryParseExact(js[8] + " " + js[9], "MM/dd/yyyy HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d : DateTime.MaxValue;
	}

	static string md5(byte[] bytes)
	{
		using (MD5 md5 = MD5.Create())
			return String.Concat(md5.ComputeHash(bytes).Select(b => b.ToString("x2")));
	}

	/// <summary>
	/// EcUtil.MobileEncode with newlines: ! ~ ^ + | newline become \x01..\x06.
	/// </summary>
	static string enc(string s)
	{
		return (s ?? "").Replace('!', '\x01').Replace('~', '\x02').Replace('^', '\x03').Replace('+', '\x04').Replace('|', '\x05').Replace('\n', '\x06');
	}

	static string dec(string s)
	{
		return (s ?? "").Replace('\x01', '!').Replace('\x02', '~').Replace('\x03', '^').Replace('\x04', '+').Replace('\x05', '|').Replace('\x06', '\n');
	}
}
