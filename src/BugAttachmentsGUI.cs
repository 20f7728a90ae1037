/*
 * Fetches a bug's attachment texts from the server and shows them one at a time. SetBug sends an
 * Attachments request with the bug id, reads one YAML string in reply, parses it with
 * BugAttachments.FromYaml and stores the list on the bug. Until then, OnGUI shows a waiting label.
 * ToYaml and FromYaml use the same wrapper-parent nesting as the bug's own YAML.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;

using YamlDotNet.RepresentationModel.Serialization;
using YamlDotNet.RepresentationModel;

[Serializable]
public class SerializedBugAttachmentsParent
{
    private SerializedBugAttachments attachments;

    public SerializedBugAttachments Attachments
    {
	get { return attachments; }
	set { attachments = value; }
    }
}

[Serializable]
public class SerializedBugAttachments 
{
    public String[] _attachments;

    public String[] attachments
    {
	get { return _attachments; }
	set { _attachments = value; }
    }

    public SerializedBugAttachments(BugAttachments a) {
	this.attachments = a.attachments.ToArray();
    }
}

[Serializable]
public class BugAttachments
{
    public BugAttachments() { }

    public BugAttachments(List<string> a) {attachments = a;}
    
    public List<string> attachments;

    public override string ToString() {
        return new System.Text.StringBuilder("BugAttachments{")
            .Append(String.Join(", ", attachments.ToArray()))
            .Append("}").ToString();
    }

    public string ToYaml() {
	SerializedBugAttachmentsParent parent = new SerializedBugAttachmentsParent();
	parent.Attachments = new SerializedBugAttachments(this);

	StringWriter w = new StringWriter();
	YamlSerializer ys = new YamlSerializer(YamlSerializerModes.DisableAliases);
	ys.Serialize(w, parent);
	return w.ToString();
    }

    /// <summary>
    /// Only attachments keys are read. If the YAML has none, the list stays null, which OnGUI's
    /// null checks allow for.
    /// </summary>
    public static BugAttachments FromYaml(string source) {
	YamlStream ys = new YamlStream();
        ys.Load(new StringReader(source));

	YamlMappingNode root = ys.Documents[0].RootNode as YamlMappingNode;
        
        BugAttachments parsedAttachments = new BugAttachments();
        foreach (var topLevel in root.Children) {
            foreach (var entry in (topLevel.Value as YamlMappingNode)) {
                string key = entry.Key.ToString();

                if (key == "attachments") {
                    parsedAttachments.attachments = new List<string>();
                    foreach (YamlNode node in (entry.Value as YamlSequenceNode)) {
                        parsedAttachments.attachments.Add(node.ToString());
                    }
                }
            }
        }

	return parsedAttachments;
    }
}

[Serializable]
public class BugAttachmentsGUI
{
    private Bug bug;
    private IBugOverview parentOverview;
    private Vector2 scrollPos;
    /// <summary>
    /// Index into bug.attachments, clamped at the start of each OnGUI call.
    /// </summary>
    private int attachmentIndex;
    
    public void OnGUI() {
	int fontSize = 20;
	
	// With 3 attachments, an index of 5 becomes 2. With none, Count - 1 gives -1, and the text
	// area shows Error.
	if (attachmentIndex < 0) {
	    attachmentIndex = 0;
	} else if (bug != null && bug.attachments != null && bug.attachments.Count <= attachmentIndex) {
	    attachmentIndex = bug.attachments.Count - 1;
	}

	GUIStyle bugStyle = new GUIStyle(GUI.skin.label);
	bugStyle.fontSize = fontSize;

	if (bug == null) {
	    GUILayout.Label("Fetching attachments from server", bugStyle);
	} else {
	    GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));

	    GUILayout.Label("Bug #" + bug.id + " attachments", bugStyle);

	    GUILayout.BeginHorizontal();

	    GUI.enabled = attachmentIndex > 0;
	    if (GUILayout.Button("Previous")) {
		attachmentIndex -= 1;
		// Clearing keyboard and hot control drops focus from the text area, so it shows the new
		// attachment instead of the text it held.
		GUIUtility.keyboardControl = 0;
		GUIUtility.hotControl = 0;
	    }
	    
	    GUI.enabled = bug.attachments != null && attachmentIndex < bug.attachments.Count - 1;
	    if (GUILayout.Button("Next")) {
		attachmentIndex += 1;
		GUIUtility.keyboardControl = 0;
		GUIUtility.hotControl = 0;
	    }
	    GUI.enabled = true;
	    GUILayout.EndHorizontal();
	    
	    scrollPos = GUILayout.BeginScrollView(scrollPos);
	    Color origCol = GUI.color;
	    GUI.enabled = false;
	    // An alpha above 1 offsets the dimming Unity applies to disabled controls, keeping the
	    // read-only text legible.
	    GUI.color = new Color(origCol.r, origCol.g, origCol.b, 2f);
	    if (bug.attachments != null && attachmentIndex >= 0 && bug.attachments.Count > attachmentIndex)
		GUILayout.TextArea(bug.attachments[attachmentIndex]);
	    else
		GUILayout.TextArea("Error");
	    GUI.color = origCol;
	    GUI.enabled = true;
	    GUILayout.EndScrollView();
	    
	    GUILayout.Space(5f);
	    
	    if (GUILayout.Button ("Back"))
		parentOverview.ShowDetails(bug);
	    GUILayout.EndArea();
	}
    }

    public void SetParentOverview(IBugOverview ov) {
	parentOverview = ov;
    }

    /// <summary>
    /// Blocks until the reply arrives. BinaryWriter and BinaryReader send and read length-prefixed
    /// strings, so the server must answer with a single string in that framing. Closing the writer
    /// also closes the stream before the client is closed.
    /// </summary>
    public void SetBug(Bug b) {
	TcpClient aClient = ServerConnection.EditorConnection();
	NetworkStream netStream = aClient.GetStream();

	BinaryWriter aWriter = new BinaryWriter(netStream);
	BinaryReader aReader = new BinaryReader(netStream);
	
	aWriter.Write("Attachments " + b.id);
	
	string yaml = aReader.ReadString();

	BugAttachments received = BugAttachments.FromYaml(yaml);
	// The fetched list replaces whatever attachments the bug held before.
	b.attachments = received.attachments;
	bug = b;

	aWriter.Close();
	aClient.Close();
    }
}
