/*
 * Draws a tabbed bug list with IMGUI, fetching each tab's bugs from the server and offering action
 * buttons for each bug. OnGUI drives everything on each GUI event. The tab strip goes through
 * RequestRefreshTab to decide when RequestBugs runs. The rows are then laid out by GetBugGUIRects
 * and drawn by BugGUILabels and BugGUI over the filtered_bugs or fixer_bugs enumerators. The bugs
 * list is shared state: RequestBugs replaces it, the Update methods edit entries in place, and
 * removals wait in deletedBugs until the rows have been drawn. Most buttons hand the bug to the
 * IBugOverview window, while ReopenBug and DeleteBug send their commands to the server directly.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System;
using System.Text.RegularExpressions;

[Serializable()] public class BugOverviewGUI
{
  /// <summary>
  /// Host window that receives the Details, Screenshot and assigner requests. It is excluded from
  /// serialization, so it must be set again after the object is deserialized.
  /// </summary>
  [System.NonSerialized]
  public IBugOverview window;

  private bool _inEditor = false;
  protected string currentScene;
  /// <summary>
  /// Index into bugGUITabs and the tab strip. It starts at 1 (Unassigned), but the first fetch
  /// still happens because initialized is false.
  /// </summary>
  protected int currentTab = 1;
  
  /// <summary>
  /// Developer whose bugs the Assigned tab shows. ProjectDeveloper.Any disables that filter.
  /// </summary>
  private ProjectDeveloper developer = BugEditorConfig.config.defaultDeveloper;

  /// <summary>
  /// Bugs for the current tab, kept sorted by id after each fetch.
  /// </summary>
  private List<Bug> bugs = new List<Bug>();
  
  private string filter = string.Empty;
  private Vector2 scrollPos;
  private bool initialized;

  /// <summary>
  /// True only when the last fetch was the unfiltered "Assigned-Bugs" request, so the list already
  /// holds every assigned bug and a developer change can be filtered locally.
  /// </summary>
  private bool gotAllAssignedBugs;

  /// <summary>
  /// Bugs queued for removal. OnGUI removes them only after the row loop, so the list is never
  /// changed while an enumerator walks it.
  /// </summary>
  private List<Bug> deletedBugs = new List<Bug>();
  
  /// <summary>
  /// modular means the developer picker popup is open. modular_rect_ok means its rect has been
  /// measured, and the popup is drawn only when both are true.
  /// </summary>
  private bool modular;
  private Rect modular_rect;
  private bool modular_rect_ok;
  
  protected bool tabNeedRefresh;
  protected bool tabRefreshed;
  
  // Icons for priorities
  [System.NonSerialized]
  protected static readonly string[] priorityIconPaths = {
    "DungBeetle/Icons/Low16",
    "DungBeetle/Icons/High16",
    "DungBeetle/Icons/Critical16",
    "DungBeetle/Icons/Longterm16",
    "DungBeetle/Icons/Declined16"
  };
  
  private BugGUITab[] bugGUITabs;
  
  /// <summary>
  /// Two-click confirmation state: the bug and button clicked first, and the whole second at which
  /// that happened.
  /// </summary>
  private Bug confirmCand;
  private BugGUIButton confirmButton;
  private int confirmTime;
  
  public BugOverviewGUI()
  {
    // The order here must match the tab strip in OnGUI and the index checks there, where index 2
    // is Assigned. Each show_ flag adds one label column, and each button adds a button column in
    // GetBugGUIRects.
    bugGUITabs = new BugGUITab[] {
      new BugGUITab {
        name = "All Open",
        show_state = true,
        show_fixer = true,
        show_resolver = true,
        buttons = new BugGUIButton[] {
          new BugGUIButton { name = "Details", action = BugDetails },
          new BugGUIButton { name = "Screenshot", action = BugScreenshot, need_screenshot = true }
        }
      },
      new BugGUITab {
        name = "Unassigned",
        buttons = new BugGUIButton[] {
          new BugGUIButton { name = "Details", action = BugDetails },
          new BugGUIButton { name = "Screenshot", action = BugScreenshot, need_screenshot = true },
          new BugGUIButton { name = "Assign", action = AssignBug, colorize = true, color = Color.green },
          new BugGUIButton { name = "Fix", action = AssignFixBug, colorize = true, color = Color.yellow },
          new BugGUIButton { name = "Resolve", action = AssignFixResolveBug, colorize = true, color = Color.yellow },
          new BugGUIButton { name = "Delete", action = DeleteBug, colorize = true, color = Color.red, need_confirmation = true }
        }
      },
      new BugGUITab {
        name = "Assigned",
        show_acceptor = true,
        show_fixer = true,
        show_fixer_filter = true,
        show_resolver = true,
        buttons = new BugGUIButton[] {
          new BugGUIButton { name = "Details", action = BugDetails },
          new BugGUIButton { name = "Screenshot", action = BugScreenshot, need_screenshot = true },
          new BugGUIButton { name = "Reassign", action = ReassignBug, colorize = true, color = Color.yellow },
          new BugGUIButton { name = "Fix", action = FixBug, colorize = true, color = Color.green }
        }
      },
      new BugGUITab {
        name = "Fixed",
        show_fixer = true,
        show_fix_source = true,
        buttons = new BugGUIButton[] {
          new BugGUIButton { name = "Details", action = BugDetails },
          new BugGUIButton { name = "Screenshot", action = BugScreenshot, need_screenshot = true },
          new BugGUIButton { name = "Break", action = BreakBug, colorize = true, color = Color.yellow },
          new BugGUIButton { name = "Resolve", action = ResolveBug, colorize = true, color = Color.green }
        }
      },
      new BugGUITab {
        name = "Resolved",
        show_resolver = true,
        show_contact = true,
        buttons = new BugGUIButton[] {
          new BugGUIButton { name = "Details", action = BugDetails },
          new BugGUIButton { name = "Screenshot", action = BugScreenshot, need_screenshot = true },
          new BugGUIButton { name = "Reopen", action = ReopenBug, colorize = true, color = Color.yellow }
        }
      }
    };
  }
  
  public bool inEditor
  {
    get { return _inEditor; }
    set { _inEditor = value; }
  }
  
  /// <summary>
  /// Lazily yields the bugs whose fields match the search text as a case-insensitive regex. An
  /// empty search yields every bug. A search that is not a valid regex also yields every bug,
  /// because re_ok is set in the catch and short-circuits the matching.
  /// </summary>
  public System.Collections.Generic.IEnumerator<Bug> filtered_bugs
  {
    get {
      // Filter
      if (!string.IsNullOrEmpty(filter))
      {
        Regex re = null;
        bool re_ok = false;
        
        // Try to convert filter string to valid Regex
        try
        {
            re = new Regex(filter, RegexOptions.IgnoreCase | RegexOptions.Compiled);
        }
        catch (Exception)
        {
            re_ok = true;
        }
        
        foreach (Bug bug in bugs)
        {
          // If the Regex is invalid, or any of the visible fields match, show it
          if (re_ok || re.IsMatch(bug.id.ToString()) ||
                       re.IsMatch(bug.time.ToString()) ||
                       re.IsMatch(bug.address) ||
                       re.IsMatch(bug.email) ||
                       re.IsMatch(bug.priority) ||
                       re.IsMatch(bug.scene) ||
                       re.IsMatch(bug.build_name) ||
                       re.IsMatch(bug.description) ||
                       re.IsMatch(bug.comment) ||
                       re.IsMatch(bug.accept_responsible) ||
                       re.IsMatch(bug.fix_responsible) ||
                       re.IsMatch(bug.fix_source) ||
                       re.IsMatch(bug.resolution_responsible) ||
                       re.IsMatch(bug.contact_responsible))
          {
            yield return bug;
          }
        }
      }
      else
      {
        foreach (Bug bug in bugs)
          yield return bug;
      }
    }
  }

  /// <summary>
  /// Adds the developer filter on top of filtered_bugs. A bug passes when its fix_responsible
  /// equals the enum name of the chosen developer, for example "Any" is never compared because Any
  /// bypasses the check.
  /// </summary>
  public System.Collections.Generic.IEnumerator<Bug> fixer_bugs
  {
    get {
      // Filter
      if (developer != ProjectDeveloper.Any)
      {
        string dev = Enum.GetName(typeof(ProjectDeveloper), developer);
        using (IEnumerator<Bug> e = filtered_bugs)
        {
          while (e.MoveNext())
          {
            if (dev == e.Current.fix_responsible) yield return e.Current;
          }
        }
      }
      else //Show everything if nothing is found
      {
        using (IEnumerator<Bug> e = filtered_bugs)
          while (e.MoveNext()) yield return e.Current;
      }
    }
  }
  
  /// <summary>
  /// The picker popup is drawn first so it can react to the click before the controls below it.
  /// </summary>
  public void OnGUI()
  {
    // Slightly modified version of the code which opens the responsible-picker
    // should be used when it appears in the main window
    if (modular && modular_rect_ok)
    {
      GUI.Window (0, modular_rect, ModularResponsibleGUI, "Fix responsible");
      
      if (Event.current.type == EventType.MouseDown) // if event is a click
      {
        // A click inside the popup is consumed so the buttons underneath do not also fire. A click
        // anywhere else closes the popup.
        if (modular_rect.Contains(Event.current.mousePosition))
        {
          Event.current.Use();
        }
        else
        {
          modular = false;
          modular_rect_ok = false;
        }
      }
    }

    if (!inEditor)
      GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
    
    // Tabs
    int selectedTab = GUILayout.SelectionGrid(currentTab, new string[] {"All Open", "Unassigned", "Assigned", "Fixed", "Resolved"}, 5);
    
    // Unconditionally refresh this tab if this tab button was pressed,
    // Or if data was not yet initialized
    // Or if we just changed to this tab
    if (selectedTab == 0 && RequestRefreshTab(selectedTab))
    {	
      RequestBugs("Open-Bugs");
    }
    else if (selectedTab == 1 && RequestRefreshTab(selectedTab))	
    {	
      RequestBugs("Unassigned-Bugs");
    }
    else if (selectedTab == 2 && RequestRefreshTab(selectedTab))	
    {
      // With a specific developer the server is asked for that fixer's bugs only. That leaves
      // gotAllAssignedBugs false, so a later developer change fetches again.
      if (developer != ProjectDeveloper.Any)
      {
        RequestBugs("Assigned-Bugs-By-Fixer " + Enum.GetName(typeof(ProjectDeveloper), developer));
      }
      else
      {
        RequestBugs("Assigned-Bugs");
      }
    }
    else if (selectedTab == 3 && RequestRefreshTab(selectedTab))	
    {	
      RequestBugs("Fixed-Bugs");
    }
    else if (selectedTab == 4 && RequestRefreshTab(selectedTab))	
    {	
      RequestBugs("Resolved-Bugs");
    }
    
    if (initialized)
    {
      BugDeveloperFilterGUI(currentTab);
      BugSearchFilterGUI();
      
      scrollPos = GUILayout.BeginScrollView(scrollPos); // BEGIN
      
      BugGUIRects rects = GetBugGUIRects(currentTab);
      BugGUILabels(currentTab, rects);
      
      // Only the Assigned tab applies the developer filter.
      if (currentTab == 2)
      {
        using (IEnumerator<Bug> e = fixer_bugs)
          while (e.MoveNext())
            BugGUI(e.Current, currentTab, rects);
      }
      else
      {
        // filtering is done in the filtered_bugs property
        // and fixer_bugs property 
        using (IEnumerator<Bug> e = filtered_bugs)
          while (e.MoveNext())
            BugGUI(e.Current, currentTab, rects);
      }
      
      // Cached deleted bugs get removed from the list at the appropriate time
      foreach (Bug bug in deletedBugs)
        bugs.RemoveAll(delegate(Bug b) {return b.id == bug.id;});
      deletedBugs.Clear();

      GUILayout.EndScrollView(); // END
      
      if (!inEditor)
        GUILayout.EndArea();
    }
  }
  
  /// <summary>
  /// Sends one command string and reads back one string. BinaryWriter and BinaryReader both use a
  /// length-prefixed string format, so the server must reply in that same framing. The reply is XML
  /// for a list of strings, and each string is one bug parsed by Bug.FromYaml.
  /// </summary>
  public void RequestBugs(string request)
  {
    var client = ServerConnection.EditorConnection();
    NetworkStream stream = client.GetStream();
    BinaryWriter writer = new BinaryWriter(stream);
    BinaryReader reader = new BinaryReader(stream);
    
    // Encode the data to the stream.
    writer.Write(request);
    string reply = reader.ReadString();
    
    XmlSerializer deserializer = new XmlSerializer (typeof(List<string>));
    StringReader sr = new StringReader(reply);
    XmlReaderSettings settings = new XmlReaderSettings();
    // DTDs are rejected and no external entities are resolved while the reply is parsed.
    settings.DtdProcessing = DtdProcessing.Prohibit;
    settings.XmlResolver = null;
    XmlReader xr = XmlReader.Create(sr, settings);
    
    // The whole reply is already read into memory, so the connection can be closed before
    // deserializing.
    writer.Close();
    client.Close();
    
    List<string> body = deserializer.Deserialize (xr) as List<string>;
    // The list is replaced, not merged, so a bug that no longer belongs to this tab disappears.
    bugs.Clear();
    foreach (string elementStr in body)
      bugs.Add(Bug.FromYaml(elementStr, Bug.formatVersion));
    bugs.Sort((a, b) => a.id.CompareTo(b.id));

    // Only the exact unfiltered request counts. "Assigned-Bugs-By-Fixer X" sets this to false.
    gotAllAssignedBugs = request == "Assigned-Bugs";
  }
  
  /// <summary>
  /// Draws the Refresh button and reports once whether the given tab must be fetched. A refresh is
  /// flagged when Refresh is clicked, before the first fetch, or when a different tab is selected.
  /// The flag is only consumed outside Repaint events, so currentTab and the list change between
  /// passes rather than during the Repaint pass.
  /// </summary>
  public bool RequestRefreshTab(int tab)
  {
    if (GUILayout.Button("Refresh") || !initialized || tab != currentTab)
      tabNeedRefresh = true;
    
    if (Event.current.type != EventType.Repaint)
      RefreshTab(tab);
    
    if (tabRefreshed)
    {
      tabRefreshed = false;
      return true;
    }
    return false;
  }
  
  /// <summary>
  /// Commits a pending refresh. It switches currentTab, marks the view initialized and raises
  /// tabRefreshed for RequestRefreshTab to return once.
  /// </summary>
  public void RefreshTab(int tab)
  {
    if (tabNeedRefresh)
    {
      currentTab = tab;
      initialized = true;
      tabNeedRefresh = false;
      
      tabRefreshed = true;
    }
  }

  /// <summary>
  /// Splits the row width into equal columns after the fixed ID and priority widths. Description
  /// takes 3 columns, Comments 2, each label 1, and each button its weight. For example, All Open
  /// has 3 labels and 2 buttons, so columns = 5 + 2 + 3 = 10. With 900 pixels left after ID and
  /// priority, each column is 90 wide, description is 270, comment is 180, and labels start 450
  /// pixels past the fixed part.
  /// </summary>
  public BugGUIRects GetBugGUIRects(int tab_index)
  {
    var tab = bugGUITabs[tab_index];
    
    // A zero-size layout rect used only to read the available width.
    var parentRect = GUILayoutUtility.GetRect(0, 0);
    
    int columns = 5 + tab.buttons.Length;
    int labels = 0;
    if (tab.show_state)    labels++;
    if (tab.show_acceptor) labels++;
    if (tab.show_fixer)    labels++;
    if (tab.show_fix_source)  labels++;
    if (tab.show_resolver) labels++;
    if (tab.show_contact)  labels++;
    columns += labels;
    
    float id_width = BugGUIRects.id_rect_width;
    float pri_width = BugGUIRects.pri_rect_width;
    float nonLabels = id_width + pri_width;
    float totalLabels = parentRect.width - nonLabels;
    float column_width = totalLabels / columns;
    
    Rect idRect = parentRect;
    idRect.width = id_width;
    
    Rect priorityRect = parentRect;
    priorityRect.width = pri_width;
    priorityRect.x += id_width;
    
    Rect descRect = parentRect;
    descRect.width = totalLabels * 3 / columns; // Description field is 3 columns
    descRect.x += nonLabels;
    
    Rect commentRect = descRect;
    commentRect.x += descRect.width;
    commentRect.width = totalLabels * 2 / columns; // Comment field is 2 columns
    
    Rect[] labelRects = new Rect[labels];
    Rect[] buttonRects = new Rect[tab.buttons.Length];
    
    // Labels start after the 5 columns taken by description and comment.
    float offset = nonLabels + 5 * column_width;
    
    for (int i = 0; i < labels; ++i)
    {
      labelRects[i] = new Rect(offset, parentRect.yMin, column_width, parentRect.height);
      offset += column_width;
    }
    
    for (int i = 0; i < tab.buttons.Length; ++i)
    {
      // buttons might have different weights
      var button = tab.buttons[i];
      float button_width = button.weight * column_width; 
      
      buttonRects[i] = new Rect(offset, parentRect.yMin, button_width, parentRect.height);
      offset += button_width;
    }
    
    BugGUIRects rects = new BugGUIRects();
    rects.id_rect      = idRect;
    rects.pri_rect     = priorityRect;
    rects.desc_rect    = descRect;
    rects.cmt_rect     = commentRect;
    rects.label_rects  = labelRects;
    rects.button_rects = buttonRects;

    return rects;
  }
  
  /// <summary>
  /// Shows the developer picker button only on tabs with show_fixer_filter, and only outside the
  /// editor.
  /// </summary>
  public void BugDeveloperFilterGUI(int tab_index)
  {
    if (tab_index >= bugGUITabs.Length)
      Debug.Log("bugGUITabs is " + bugGUITabs.Length + " long, index is " + tab_index);
    
    var tab = bugGUITabs[tab_index];
    if (tab.show_fixer_filter)
    {
      if (_inEditor) return;
      ResponsibleField(developer.ToString());
    }
  }
  
  public void BugSearchFilterGUI()
  {
    filter = GUILayout.TextField(filter); // Filter field
  }

  /// <summary>
  /// Header row. It must use the same flag order as BugGUI so each header sits above its values.
  /// </summary>
  public void BugGUILabels(int tab_index, BugGUIRects rects)
  {
    var tab = bugGUITabs[tab_index];

    // Content rect
    if (_inEditor) 
      rects.UseParentRect(GUILayoutUtility.GetRect(0, 16));
    else
      rects.UseParentRect(GUILayoutUtility.GetRect(0, 20));
    
    GUILayout.BeginHorizontal();

    GUI.Label(rects.id_rect, "ID");
    GUI.Label(rects.pri_rect, "Pr");
    GUI.Label(rects.desc_rect, "Description");
    GUI.Label(rects.cmt_rect, "Comments");
    
    int i = 0;
    
    if (tab.show_state)
    {
      GUI.Label(rects.label_rects[i], "State");
      ++i;
    }
  
    if (tab.show_acceptor) 
    {
      GUI.Label(rects.label_rects[i], "Acceptor");
      ++i;
    }
  
    if (tab.show_fixer)
    {
      GUI.Label(rects.label_rects[i], "Fixer");
      ++i;
    }
    
    if (tab.show_fix_source)
    {
      GUI.Label(rects.label_rects[i], "Fix Source");
      ++i;
    }
    
    if (tab.show_resolver)
    {
      GUI.Label(rects.label_rects[i], "Resolver");
      ++i;  
    }
  
    if (tab.show_contact)
    {
      GUI.Label(rects.label_rects[i], "Contact");
    }
    
    GUILayout.EndHorizontal();
  }
  
  // Return a GUIContent with an icon for the specified bug's priority
  [System.Runtime.CompilerServices.IndexerName("priorityIcon")]
  public GUIContent this[Bug bug]
  {
    get {
      // Which priority is this?
      int priorityIndex = 0;
      if (Array.IndexOf(Enum.GetNames(typeof(BugPriority)), bug.priority) >= 0)
        priorityIndex = Array.IndexOf(Enum.GetNames(typeof(BugPriority)), bug.priority);
      
      if (priorityIcons == null || priorityIcons.Length == 0)
        priorityIcons = new Texture[Enum.GetValues(typeof(BugPriority)).Length];

      if (!priorityIcons[priorityIndex])
        priorityIcons[priorityIndex] = Resources.Load(priorityIconPaths[priorityIndex], typeof(Texture)) as Texture;
      
      return new GUIContent(string.Empty, priorityIcons[priorityIndex]);
    }
  }
  
  private Texture[] priorityIcons;
  
  /// <summary>
  /// Draws one bug row. The ID, priority, description and comment are drawn with GUI.enabled off,
  /// so they cannot be edited. Word wrap on the shared text area style is restored afterwards so
  /// other text areas are unaffected.
  /// </summary>
  public void BugGUI(Bug bug, int tab_index, BugGUIRects rects)
  {
    var tab = bugGUITabs[tab_index];
      
    // Content rect
    if (_inEditor) 
      rects.UseParentRect(GUILayoutUtility.GetRect(0, 29));
    else
      rects.UseParentRect(GUILayoutUtility.GetRect(0, 36));
    
    GUILayout.BeginHorizontal();
    
    // ID
    {
      Color orig = GUI.color;
      
      GUI.enabled = false;
      GUI.color = new Color(orig.r, orig.g, orig.b, 2); // ugly shit hack
      GUI.Label(rects.id_rect, "" + bug.id);
      GUI.Label(rects.pri_rect, this[bug]);
      
      bool oldWordWrap = GUI.skin.textArea.wordWrap;
      GUI.skin.textArea.wordWrap = true;
      GUI.TextArea(rects.desc_rect, "" + bug.description);
      GUI.TextArea(rects.cmt_rect, "" + bug.comment);
      GUI.skin.textArea.wordWrap = oldWordWrap;
      
      GUI.color = orig;
      GUI.enabled = true;
    }
    
    // labelIndex advances in the same flag order as GetBugGUIRects filled label_rects, so value
    // and column stay paired.
    int labelIndex = 0;
    
    // State
    if (tab.show_state)
    {
      GUI.Label(rects.label_rects[labelIndex], Enum.GetName(typeof(BugState), bug.state));  
      ++labelIndex;
    }
    
    // Acceptor
    if (tab.show_acceptor)
    {
      GUI.Label(rects.label_rects[labelIndex], bug.accept_responsible);
      ++labelIndex;
    }
    
    // Fixer
    if (tab.show_fixer)
    {
      GUI.Label(rects.label_rects[labelIndex], bug.fix_responsible);
      ++labelIndex;
    }
    
    //Show Fix Source
    if (tab.show_fix_source) 
    {
      GUI.Label(rects.label_rects[labelIndex], bug.fix_source);
      ++labelIndex;
    }
    
    // Resolver
    if (tab.show_resolver)
    {
      GUI.Label(rects.label_rects[labelIndex], bug.resolution_responsible);
      ++labelIndex;
    }
    
    // Contact
    if (tab.show_contact)
    {
      GUI.Label(rects.label_rects[labelIndex], bug.contact_responsible);
    }
    
    // Seconds since system start, used for the confirmation timeout.
    float time = Environment.TickCount / 1000.0f;
    Color prevColor = GUI.color;
    
    // Buttons
    for (int i = 0; i < tab.buttons.Length; ++i)
    {
      var button = tab.buttons[i];
      
      // Colored buttons tint the current GUI color. It is reset for each button so tints do not
      // stack.
      if (button.colorize)
        GUI.color = prevColor * button.color;
      else
        GUI.color = prevColor;
      
      if (button.need_confirmation)
      {
        // Do we need to confirm the action, are we going to ask?
        if (confirmCand == bug && confirmButton == button && time - confirmTime < 3.0f)
        {
          if (GUI.Button(rects.button_rects[i], "Confirm"))
            button.action(bug);
        }
        else
        {
          if (GUI.Button(rects.button_rects[i], button.name)) 
          {
            confirmCand = bug;
            confirmButton = button;
            confirmTime = (int) time;
          }
        }
      }
      else
      {
        // Screenshot buttons are disabled when the bug has no image path. GUI.enabled is turned
        // back on afterwards for the next button.
        bool screenshot_ok = (!string.IsNullOrEmpty(bug.imagePath)) || !button.need_screenshot;
        GUI.enabled = screenshot_ok;
        
        if (GUI.Button(rects.button_rects[i], button.name))
          button.action(bug);
        GUI.enabled = true;
      }
    }
    
    GUI.color = prevColor;
    
    GUILayout.EndHorizontal();
  }
  
  /// <summary>
  /// Draws the developer picker button with left-aligned text and restores the shared alignment
  /// afterwards. Clicking it opens the popup.
  /// </summary>
  public void ResponsibleField (string name)
  {
    TextAnchor old = GUI.skin.button.alignment;
    GUI.skin.button.alignment = TextAnchor.MiddleLeft; 
    
    if (GUILayout.Button (name))
      modular = true;

    // The popup rect is measured on a Repaint event, because that is when GetLastRect reports the
    // real button rect.
    if (modular && !modular_rect_ok && Event.current.type == EventType.Repaint)
    {
      var r = GUILayoutUtility.GetLastRect(); 
      // The height fits one 24-pixel button per developer plus title and margins. The top is
      // pulled up so the popup stays on screen. For example, 5 developers give 156, so on a
      // 600-pixel screen a button ending at 500 puts the popup at 444.
      int height = 24 /*title and margins*/ + 12 /*margins*/ + 24*Enum.GetNames(typeof(ProjectDeveloper)).Length;
      int max = Screen.height - height;
      float y = r.yMax >= max ? max : r.yMax;
      modular_rect = new Rect(r.xMin + 100, y, 150, height);
      modular_rect_ok = true;
    }
    
    GUI.skin.button.alignment = old;
  }
  
  /// <summary>
  /// Popup body that lists each ProjectDeveloper name. Choosing one closes the popup. It fetches
  /// only when the choice changed and the current list may not hold that developer's bugs. When all
  /// assigned bugs are already loaded and a specific developer is chosen, fixer_bugs filters them
  /// locally.
  /// </summary>
  public void ModularResponsibleGUI(int index)
  {
    var devs = Enum.GetNames(typeof(ProjectDeveloper));
    
    for (int i = 0; i < devs.Length; ++i)
    {
      if (GUILayout.Button(devs[i]))
      {
        var oldDev = developer;
        developer = (ProjectDeveloper) Enum.Parse (typeof(ProjectDeveloper), devs[i]);
        
        // Refresh
        if (oldDev != developer)
        {
          // we have to refetch everything again if not enough data was fetched already
          if (!gotAllAssignedBugs || developer == ProjectDeveloper.Any)
            RequestBugs("Assigned-Bugs");
        }

        modular = false;
        modular_rect_ok = false;
      }
    }
  }

  // BUTTONS BEGIN
  
  public void BugDetails(Bug bug)
  {
    window.ShowDetails(bug);
  }
  
  public void BugScreenshot(Bug bug)
  {
    window.ShowScreenshot(bug);
  }
  
  public void AssignBug(Bug bug)
  {
    window.ShowAssigner(bug, BugAssignAction.Assign);
  }
  
  public void AssignFixBug(Bug bug)
  {
    window.ShowAssigner(bug, BugAssignAction.AssignFix);
  }
  
  public void AssignFixResolveBug(Bug bug)
  {
    window.ShowAssigner(bug, BugAssignAction.AssignFixResolve);
  }
  
  public void ReassignBug(Bug bug)
  {
    window.ShowAssigner(bug, BugAssignAction.Reassign);
  }
  
  public void FixBug(Bug bug)
  {
    window.ShowAssigner(bug, BugAssignAction.Fix);
  }
  
  public void BreakBug(Bug bug)
  {
    window.ShowAssigner(bug, BugAssignAction.Break);
  }
  
  public void ResolveBug(Bug bug)
  {
    window.ShowAssigner(bug, BugAssignAction.Resolve);
  }
  
  // BUTTONS END
  
  public void Refresh()
  {
    // Forwards to the host window if one is attached, and does nothing otherwise.
    if (window != null)
      window.Refresh();
  }
  
  /* Remove an already-edited bug from the displayed list. */
  public void RemoveFromList(Bug bug)
  {
    deletedBugs.Add(bug);
  }
  
  /* Change the displayed comment of a bug. */
  public void UpdateBugComment(int id, string comment)
  {
    // Edits the first bug with a matching id. An unknown id changes nothing, and the server is not
    // contacted.
    foreach (Bug some_bug in bugs)
    {
      if (some_bug.id == id)
      {
        some_bug.comment = comment;
        return;
      }
    }
  }
  
    /* Change the displayed priority of a bug. */
  public void UpdatePriority(int id, string p)
  {
    foreach (Bug some_bug in bugs)
    {
      if (some_bug.id == id)
      {
        some_bug.SetPriority(p);
        return;
      }
    }
  }
  
  /* Change the displayed contact responsible of a bug. */
  public void UpdateContactResponsible(int id, string r)
  {
    foreach (Bug some_bug in bugs)
    {
      if (some_bug.id == id)
      {
        some_bug.SetContactResponsible(r);
        return;
      }
    }
  }
  
  /* Change the displayed fix responsible of a bug. */
  public void UpdateBugFixer(int id, string f)
  {
    foreach (Bug some_bug in bugs)
    {
      if (some_bug.id == id)
      {
        some_bug.SetFixResponsible(f);
        return;
      }
    }
  }
  
  /// <summary>
  /// The state is set locally, then a single "Reopen &lt;id&gt;" command is sent with no reply
  /// read. The bug is queued for removal because it leaves the Resolved tab.
  /// </summary>
  public void ReopenBug(Bug bug)
  {
    bug.state = BugState.New;
    
    var client = ServerConnection.EditorConnection();
    NetworkStream stream = client.GetStream();
    BinaryWriter writer = new BinaryWriter(stream);
    
    // Encode the data to the stream.
    writer.Write("Reopen " + bug.id);
    
    writer.Close();
    client.Close();
    
    deletedBugs.Add(bug);
  }
  
  /// <summary>
  /// Runs only after the Confirm click. It sends "Drop &lt;id&gt;" without waiting for a reply and
  /// hides the bug from the list.
  /// </summary>
  public void DeleteBug(Bug bug)
  {
    var client = ServerConnection.EditorConnection();
    NetworkStream stream = client.GetStream();
    BinaryWriter writer = new BinaryWriter(stream);
    
    // Encode the data to the stream.
    writer.Write("Drop " + bug.id);
    
    writer.Close();
    client.Close();
    
    deletedBugs.Add(bug);
  }
}
