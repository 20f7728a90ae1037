/*
 * Holds a bug report as a Bug and converts it to and from YAML. ToYaml copies the bug into a
 * SerializedBug, with the state as its int and the time as a fixed-format string. It wraps that in
 * a SerializedBugParent and serializes the wrapper. FromYaml walks the resulting two-level mapping
 * key by key back into a new Bug. When the version passed to FromYaml differs from formatVersion,
 * UpgradeFrom runs after parsing, so its changes override parsed values.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

using YamlDotNet.RepresentationModel;
using YamlDotNet.RepresentationModel.Serialization;

/// <summary>
/// Wrapper whose single property gives the YAML document one top-level mapping, with the bug's
/// fields nested under it; FromYaml expects exactly that nesting.
/// </summary>
[Serializable]
public class SerializedBugParent
{
    private SerializedBug bug;

    public SerializedBug Bug
    {
	get { return bug; }
	set { bug = value; }
    }
}

/// <summary>
/// The YAML form of a Bug, under the keys FromYaml reads: the state as its int, the time as
/// dd/MM/yyyy HH:mm:ss in the invariant culture.
/// </summary>
[Serializable]
public class SerializedBug
{
    public int id { get; set; }
    public int state { get; set; }
    public string time { get; set; }
    public string address { get; set; }
    public string email { get; set; }
    public string imagePath { get; set; }
    public string priority { get; set; }
    public string scene { get; set; }
    public string build_name { get; set; }
    public string description { get; set; }
    public string comment { get; set; }
    public string settings { get; set; }
    public string saved_game { get; set; }
    public string[] attachments { get; set; }
    public string accept_responsible { get; set; }
    public string fix_responsible { get; set; }
    public string fix_source { get; set; }
    public string resolution_responsible { get; set; }
    public string contact_responsible { get; set; }

    /// <summary>
    /// Copies every field except timeAsString, which FromYaml rebuilds from time. b.attachments
    /// must not be null, since ToArray is called on it; the array is a copy, so later changes to
    /// the list do not reach it.
    /// </summary>
    public SerializedBug(Bug b) {
	id = b.id;
	state = (int)b.state;
	time = b.time.ToString("dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
	address = b.address;
	email = b.email;
	imagePath = b.imagePath;
	priority = b.priority;
	scene = b.scene;
	build_name = b.build_name;
	description = b.description;
	comment = b.comment;
	settings = b.settings;
	saved_game = b.saved_game;
	attachments = b.attachments.ToArray();
	accept_responsible = b.accept_responsible;
	fix_responsible = b.fix_responsible;
	fix_source = b.fix_source;
	resolution_responsible = b.resolution_responsible;
	contact_responsible = b.contact_responsible;
    }
}

// A Bug class that contains the information about the bug
[Serializable]
public class Bug
{
    public int id;
    public BugState state;
    public DateTime time;
    public string address;
    public string email;
    public string imagePath;
    public string priority;
    public string scene;
    public string build_name;
    public string description;
    public string comment;
    public string settings;
    public string saved_game;
    /// <summary>
    /// Every constructor creates this list, and FromYaml replaces it only when an attachments key
    /// is present.
    /// </summary>
    public List<string> attachments;
    public string accept_responsible;
    public string fix_responsible;
    public string fix_source;
    public string resolution_responsible;
    public string contact_responsible;
    /// <summary>
    /// Minute-precision display copy of time, set by the full constructor and by FromYaml's time
    /// branch; changing time afterwards does not update it.
    /// </summary>
    public string timeAsString;

    /// <summary>
    /// Used by FromYaml, which fills the fields from YAML; every string starts as null here.
    /// </summary>
    public Bug() {
        attachments = new List<string>();
    }

    /// <summary>
    /// Without attachments, the bug gets two empty-string entries rather than an empty list, and
    /// empty responsibles.
    /// </summary>
    public Bug(int iden, BugState s, DateTime t, string addr, string em, string path, string pr,
               string sc, string bn, string desc, string cmt) : this(iden, s, t, addr, em, path, pr,
                                                                     sc, bn, desc, cmt, new string[] {string.Empty, string.Empty}) {}
    
    /**
     * @iden: Bug id
     * @s: Bug state (ie Open)
     * @t: Time created
     * @addr: Web address of filer
     * @em: Email of filer
     * @path: Path to screenshot
     * @pr: Priority
     * @sc: Unity scene
     * @bn: Unity build name
     * @desc: Bug description
     * @cmt: Comment
     */
    public Bug(int iden, BugState s, DateTime t, string addr, string em, string path, string pr,
               string sc, string bn, string desc, string cmt, params string[] attachments) : this(iden, s, t, addr, em, path, pr,
                                                                                                   sc, bn, desc, cmt, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, attachments) {}
    
    /// <summary>
    /// Uses the same default of two empty attachments as the shorter overload.
    /// </summary>
    public Bug(int iden, BugState s, DateTime t, string addr, string em, string path, string pr,
               string sc, string bn, string desc, string cmt, string cc_r, string fix_r, string fix_s, string res_r, string contact_r) : this(iden, s, t, addr, em, path, pr,
                                                                                                                                               sc, bn, desc, cmt, cc_r, fix_r, fix_s, res_r, contact_r, new string[] {string.Empty, string.Empty}) {}
    
    /// <summary>
    /// Every other constructor ends here. The att array is copied into a new list, so the caller
    /// can reuse the array.
    /// </summary>
    public Bug(int iden, BugState s, DateTime t, string addr, string em, string path, string pr,
               string sc, string bn, string desc, string cmt, string acc_r, string fix_r, string fix_s, string res_r, string contact_r, params string[] att) {
        id = iden;
        state = s;
        time = t;

	// No culture is passed, so this uses the current culture, unlike the invariant-culture format
	// that ToYaml writes.
	timeAsString = time.ToString("yyyy-MM-dd HH:mm");

        address = addr;
        email = em;
        imagePath = path;
        priority = pr;
        scene = sc;
        build_name = bn;
        description = desc;
        comment =cmt;

        attachments = new List<string>(att);
        
        accept_responsible = acc_r;
        fix_responsible = fix_r;
        fix_source = fix_s;
        resolution_responsible = res_r;
	contact_responsible = contact_r;
    }

    /*
     *  Properties
     */
    [NonSerialized]
    public static string formatVersion = "1.4";

    public void SetPriority(string p) {
        priority = p;
    }

    public void SetContactResponsible(string r) {
	contact_responsible = r;
    }
    
    public void SetAcceptResponsible(string r) {
	accept_responsible = r;
    }

    public void SetFixResponsible(string r) {
	fix_responsible = r;
    }

    public void SetResolutionResponsible(string r) {
        resolution_responsible = r;
    }

    /// <summary>
    /// Short log form: id, state name, email and description, joined by " - " inside Bug{...}.
    /// </summary>
    public override string ToString ()
    {
        var builder = new System.Text.StringBuilder("Bug{")
            .Append(id).Append(" - ")
            .Append(state.ToString()).Append(" - ")
            .Append(email).Append(" - ")
            .Append(description).Append("}");

        return builder.ToString();
    }
  
    // To serialize and deserialize to YAML
    public string ToYaml() {
	SerializedBugParent parent = new SerializedBugParent();
	parent.Bug = new SerializedBug(this);

	StringWriter w = new StringWriter();
	// DisableAliases writes repeated objects in full instead of as YAML anchors and aliases, so
	// the output is plain mappings and sequences for FromYaml's node walk.
	YamlSerializer ys = new YamlSerializer(YamlSerializerModes.DisableAliases);
	ys.Serialize(w, parent);
	return w.ToString();
    }

    /// <summary>
    /// The root of the first YAML document must be a mapping whose values are themselves mappings;
    /// otherwise the as-casts yield null and the loops throw. Unknown keys are skipped, and a
    /// repeated key keeps its last value.
    /// </summary>
    public static Bug FromYaml(string source, string version) {
	bool versionMismatching = version != formatVersion;
	
        Bug parsedBug = new Bug();

	YamlStream ys = new YamlStream();
        ys.Load(new StringReader(source));
	YamlMappingNode root = ys.Documents[0].RootNode as YamlMappingNode;

	// Build bug custom
	foreach (KeyValuePair<YamlNode, YamlNode> topLevel in root.Children) {
	    foreach (var entry in (topLevel.Value as YamlMappingNode)) {
		string key = entry.Key.ToString();
		string value = entry.Value.ToString();
		
		if (key == "id") {
		    int tempInt;
		    // A value that is not an integer leaves the id at 0. The same holds for state below,
		    // which then gets the BugState whose value is 0.
		    int.TryParse(value, out tempInt);
		    parsedBug.id = tempInt;
		} else if (key == "state") {
		    int tempInt;
		    int.TryParse(value, out tempInt);
		    parsedBug.state = (BugState)tempInt;
		} else if (key == "time") {
		    DateTime tempDate;
		    // When the value does not match the exact dd/MM/yyyy HH:mm:ss pattern, TryParseExact
		    // yields DateTime.MinValue, and that value is stored.
		    DateTime.TryParseExact(value, "dd/MM/yyyy HH:mm:ss",  
					   System.Globalization.CultureInfo.InvariantCulture,
					   System.Globalization.DateTimeStyles.None,
					   out tempDate);
		    parsedBug.time = tempDate;
		    parsedBug.timeAsString = tempDate.ToString("yyyy-MM-dd HH:mm");
		} else if (key == "address") {
		    parsedBug.address = value;
		} else if (key == "email") {
		    parsedBug.email = value;
		} else if (key == "imagePath") {
		    parsedBug.imagePath = value;
		} else if (key == "priority") {
		    parsedBug.priority = value;
		} else if (key == "scene") {
		    parsedBug.scene = value;
		} else if (key == "build_name") {
		    parsedBug.build_name = value;
		} else if (key == "description") {
		    parsedBug.description = value;
		} else if (key == "comment") {
		    parsedBug.comment = value;
		} else if (key == "settings" || key == "settings_config") {
		    parsedBug.settings = value;
		} else if (key == "saved_game") {
		    parsedBug.saved_game = value;
		} else if (key == "attachments") {
		    // The list is replaced, not appended to, so the empty list from the constructor is
		    // dropped. A value that is not a sequence makes the cast null and the foreach throws.
		    parsedBug.attachments = new List<string>();
	            foreach (YamlNode node in (entry.Value as YamlSequenceNode)) {
			parsedBug.attachments.Add(node.ToString());
		    }
		} else if (key == "accept_responsible") {
		    parsedBug.accept_responsible = value;
		} else if (key == "fix_responsible") {
		    parsedBug.fix_responsible = value;
		} else if (key == "fix_source") {
		    parsedBug.fix_source = value;
		} else if (key == "resolution_responsible") {
		    parsedBug.resolution_responsible = value;
		} else if (key == "contact_responsible") {
		    parsedBug.contact_responsible = value;
		}
	    }
	}

	// Runs only after every key is read, so the upgrade overrides parsed values.
	if (versionMismatching) {
	    parsedBug.UpgradeFrom(version);
	}
	
        return parsedBug;
    }

    /// <summary>
    /// version must hold at least two dot-separated integers, or the Split indexing or int.Parse
    /// throws. Anything below 1.3 gets priority Low. For example, 1.2 gives major 1 and minor 2, so
    /// the priority is overwritten; 1.3 and 2.0 are left unchanged.
    /// </summary>
    public void UpgradeFrom(string version) {
	int major = int.Parse(version.Split('.')[0]);
	int minor = int.Parse(version.Split('.')[1]);
	if (major < 1 || (major == 1 && minor < 3)) {
	    this.priority = "Low";
	}
    }
}
