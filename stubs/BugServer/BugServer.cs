// Stand-in for the bug server: keeps the bugs in memory and answers the game on loopback, one
// request per connection, port 15174 for reports and 15175 for the editor's commands. It reads
// and writes bugs through the game's own Bug and BugAttachments.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Serialization;

public class BugServer
{
    public const int ReportPort = 15174;
    public const int EditorPort = 15175;

    private readonly List<Bug> bugs = new List<Bug>();
    private readonly Dictionary<string, byte[]> images = new Dictionary<string, byte[]>();
    private int nextId = 1;
    private TcpListener reports;
    private TcpListener editor;

    public static void Main()
    {
        new BugServer().Start();
        Console.WriteLine("Bug server on 127.0.0.1: reports on " + ReportPort + ", editor on " + EditorPort);
        Thread.Sleep(Timeout.Infinite);
    }

    public void Start()
    {
        reports = Listen(ReportPort, Report);
        editor = Listen(EditorPort, Edit);
    }

    public void Stop()
    {
        reports.Stop();
        editor.Stop();
    }

    /// <summary>A copy of the bugs as they stand.</summary>
    public List<Bug> Bugs()
    {
        lock (bugs)
            return bugs.ToList();
    }

    public byte[] Image(string path)
    {
        lock (bugs)
            return images.GetValueOrDefault(path);
    }

    TcpListener Listen(int port, Action<BinaryReader, BinaryWriter, IPAddress> handle)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        new Thread(() => {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                using (client)
                {
                    NetworkStream stream = client.GetStream();
                    try
                    {
                        lock (bugs)
                            handle(new BinaryReader(stream), new BinaryWriter(stream), ((IPEndPoint)client.Client.RemoteEndPoint).Address);
                    }
                    catch (Exception e)
                    {
                        Log("failed: " + e.Message);
                    }
                }
            }
        }) { IsBackground = true }.Start();
        return listener;
    }

    /// <summary>PNG length, format version, the bug's YAML, the PNG: as BugSender writes them.</summary>
    void Report(BinaryReader reader, BinaryWriter writer, IPAddress sender)
    {
        uint length = reader.ReadUInt32();
        string version = reader.ReadString();
        string yaml = reader.ReadString();
        byte[] png = reader.ReadBytes((int)length);

        Bug bug = Bug.FromYaml(yaml, version);
        bug.id = nextId++;
        bug.time = DateTime.Now;
        bug.address = sender.ToString();
        bug.imagePath = "screenshots/" + bug.id + ".png";
        images[bug.imagePath] = png;
        bugs.Add(bug);
        Log("report: bug #" + bug.id + " from " + bug.address + ", scene " + bug.scene + ", " + bug.attachments.Count + " attachment(s), " + png.Length + " bytes of PNG");
    }

    void Edit(BinaryReader reader, BinaryWriter writer, IPAddress sender)
    {
        string command = reader.ReadString();
        string[] words = command.Split(' ', 2);
        string argument = words.Length > 1 ? words[1] : string.Empty;
        string result = string.Empty;

        switch (words[0])
        {
        case "Open-Bugs":
            result = List(writer, b => b.state != BugState.Resolved);
            break;
        case "Unassigned-Bugs":
            result = List(writer, b => b.state == BugState.New);
            break;
        case "Assigned-Bugs":
            result = List(writer, b => b.state == BugState.Assigned);
            break;
        case "Assigned-Bugs-By-Fixer":
            result = List(writer, b => b.state == BugState.Assigned && b.fix_responsible == argument);
            break;
        case "Fixed-Bugs":
            result = List(writer, b => b.state == BugState.Fixed);
            break;
        case "Resolved-Bugs":
            result = List(writer, b => b.state == BugState.Resolved);
            break;
        case "Attachments":
            writer.Write(new BugAttachments(Find(argument).attachments).ToYaml());
            break;
        case "Image":
            byte[] png = images.GetValueOrDefault(argument, new byte[0]);
            writer.Write(png.Length);
            writer.Write(png);
            result = png.Length + " bytes";
            break;
        case "Update":
            result = Find(argument).comment = reader.ReadString();
            break;
        case "BugPriority":
            result = Find(argument).priority = reader.ReadString();
            break;
        case "ContactResponsible":
            result = Find(argument).contact_responsible = reader.ReadString();
            break;
        case "BugChanges":
            Bug bug = Find(argument);
            bug.state = (BugState)reader.ReadInt32();
            bug.comment = reader.ReadString();
            bug.accept_responsible = reader.ReadString();
            bug.fix_responsible = reader.ReadString();
            bug.fix_source = reader.ReadString();
            bug.resolution_responsible = reader.ReadString();
            result = bug.state + ", accept " + bug.accept_responsible + ", fix " + bug.fix_responsible
                + ", source " + bug.fix_source + ", resolution " + bug.resolution_responsible;
            break;
        case "Reopen":
            Find(argument).state = BugState.New;
            break;
        case "Drop":
            bugs.Remove(Find(argument));
            break;
        default:
            throw new InvalidDataException("unknown command " + command);
        }
        Log("editor: " + command + (result.Length > 0 ? ": " + result : string.Empty));
    }

    /// <summary>Replies the XmlSerializer form of a List&lt;string&gt; of each bug's YAML.</summary>
    string List(BinaryWriter writer, Func<Bug, bool> which)
    {
        List<string> yaml = bugs.Where(which).Select(b => b.ToYaml()).ToList();
        StringWriter xml = new StringWriter();
        new XmlSerializer(typeof(List<string>)).Serialize(xml, yaml);
        writer.Write(xml.ToString());
        return yaml.Count + " bug(s)";
    }

    Bug Find(string id)
    {
        return bugs.First(b => b.id == int.Parse(id));
    }

    static void Log(string line)
    {
        Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + line);
    }
}
