/*
 * Drives a form that carries one bug through an assign, fix, resolve or related action. SetBug
 * picks, from the BugAssignAction, which of four inputs to ask for, and fills each from the bug or
 * from the BugEditorConfig defaults. OnGUI draws the form on every GUI event. When the action
 * button is pressed, it writes the inputs back to the bug, stores the chosen responsibles as new
 * defaults, hands the bug to BugUtility and updates the parent overview. SetParentOverview and
 * SetBug must run before OnGUI, which dereferences both. The responsible pickers are popup windows
 * whose state lives in three arrays indexed by FieldIndex and shared by OnGUI, ResponsibleField
 * and ModularResponsibleGUI.
 */
using UnityEngine;
using System;
using System.Net.Sockets;

using YamlDotNet.RepresentationModel.Serialization;
using YamlDotNet.RepresentationModel;

[Serializable]
public class BugAssignGUI
{
    /// <summary>
    /// Optional host window; every use is null-checked, and it is not serialized.
    /// </summary>
    [NonSerialized]
    public IBugAssign window;

    private Vector2  scrollPos;
    
    Bug bug;

    // Acceptable responsibles for assigning
    System.Array acceptable_responsibles;

    BugAssignAction action;

    private string action_verb;
    
    /// <summary>
    /// Flags for which inputs the current action needs; SetBug sets them together, and OnGUI reads
    /// them both for drawing and for validation.
    /// </summary>
    bool get_accept_responsible = false;
    bool get_fix_responsible = false;
    bool get_fix_source = false;
    bool get_resolution_responsible = false;

    ProjectFixer accept_responsible;
    ProjectFixer fix_responsible;
    string fix_source;
    ProjectFixer resolution_responsible;
    string comment;

    public BugAssignGUI()
    {
	// Holds every ProjectFixer value; OnGUI enables the action button only when each requested
	// responsible is among them.
	acceptable_responsibles = System.Enum.GetValues(typeof(ProjectFixer));

	// Starting choices used before SetBug runs. OnGUI writes the chosen responsibles back to these
	// defaults, so the next form opens with the last choice.
	accept_responsible = BugEditorConfig.config.defaultAcceptResponsible;
	fix_responsible = BugEditorConfig.config.defaultFixResponsible;
	resolution_responsible = BugEditorConfig.config.defaultResolutionResponsible;
    }

    /// <summary>
    /// Its values index modular_names, modular_fields, modular_rect and modular_rect_ok and also
    /// serve as popup window ids, so each array must keep three entries in this order.
    /// </summary>
    [Serializable]
    public enum FieldIndex
    {
	AcceptResponsible,
	FixResponsible,
	ResolutionResponsible
    }
    // Fields for the responsibles
    string[] modular_names = new string[] {"Accept responsible",
					    "Fix responsible",
					    "Resolution responsible"};
    /// <summary>
    /// modular_fields marks a popup as open, modular_rect holds its screen rect, and
    /// modular_rect_ok records whether that rect has been measured.
    /// </summary>
    bool[] modular_fields = new bool[3];
    Rect[] modular_rect = new Rect[3];
    bool[] modular_rect_ok = new bool[3];
    // End fields for the responsibles

    public void OnGUI() {
	int fontSize = 20;
	// labelWidth is used as the text areas' left, right and top margin, and scrollMaxWidth, at 0,
	// as their bottom margin.
	int labelWidth = 10;
	int scrollMaxWidth = 0;

	GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));

	// Display all open popup menus
	foreach (FieldIndex index in Enum.GetValues(typeof(FieldIndex))) {
	    if (modular_fields[(int)index]) {
		// A popup is drawn only once ResponsibleField has measured its rect during a repaint, so
		// the first frame after opening shows nothing.
		if (modular_rect_ok [(int)index]) {
		    // The window id is the field index, and ModularResponsibleGUI receives that same index
		    // to know which responsible to set.
		    GUI.Window ((int)index,
				modular_rect[(int)index],
				ModularResponsibleGUI,
				modular_names[(int)index]);
		    
		    if (Event.current.type == EventType.MouseDown) {
			/**
			 * If clicking elsewhere than the open popup menu, close it
			 */
			if (! modular_rect[(int)index].Contains(Event.current.mousePosition)) {
			    modular_fields[(int)index] = false;
			    modular_rect_ok[(int)index] = false;
			} else {
			    /**
			     * If clicking on the popup menu, eat the event
			     */
			     Event.current.Use();
			} 
		    }
		}
	    }
	}

	GUIStyle bugStyle = new GUIStyle(GUI.skin.label);
	bugStyle.fontSize = fontSize;
        GUILayout.Label("Bug #" + bug.id, bugStyle);
	scrollPos = GUILayout.BeginScrollView(scrollPos);
	GUIStyle textAreaStyle = new GUIStyle(GUI.skin.textArea);
        textAreaStyle.margin = new RectOffset(labelWidth, labelWidth, labelWidth, scrollMaxWidth);
	// Disabled so the description is shown but cannot be edited.
	GUI.enabled = false;
	GUILayout.TextArea(bug.description, textAreaStyle);
	GUI.enabled = true;

	GUILayout.Space(5f);
	GUILayout.Label("Comment:");
	comment = GUILayout.TextArea(comment, textAreaStyle);

        GUILayout.Space(15);
	
	if (get_accept_responsible) {
	    GUILayout.Label("Accept responsible:");
	    if (! parentOverview.InEditor()) // Hide if just showing GUI
		ResponsibleField(accept_responsible.ToString(),
				 (int) FieldIndex.AcceptResponsible);
	}
	if (get_fix_responsible) {
	    GUILayout.Label("Fix responsible:");
	    if (! parentOverview.InEditor()) // Hide if just showing GUI
		ResponsibleField(fix_responsible.ToString(),
				 (int) FieldIndex.FixResponsible);
	}
	if (get_fix_source) {
	    GUILayout.Label("Fix source:");
	    fix_source = GUILayout.TextField(fix_source);
	}
	if (get_resolution_responsible) {
	    GUILayout.Label("Resolution responsible:");
	    if (! parentOverview.InEditor()) // Hide if just showing GUI
		ResponsibleField(resolution_responsible.ToString(),
				 (int) FieldIndex.ResolutionResponsible);
	}
        GUILayout.Space(15);

	// The button is enabled only when every requested responsible is a defined ProjectFixer and
	// any requested fix source is non-empty; inputs the action does not ask for are not checked.
	bool assign_enabled = (!get_accept_responsible || Array.IndexOf(acceptable_responsibles, accept_responsible) >= 0)
	    && (!get_fix_responsible || Array.IndexOf(acceptable_responsibles, fix_responsible) >= 0)
	    && (!get_fix_source || !string.IsNullOrEmpty(fix_source))
	    && (!get_resolution_responsible || Array.IndexOf(acceptable_responsibles, resolution_responsible) >= 0);
	
	// Action
	GUILayout.BeginHorizontal();
	GUI.enabled = assign_enabled;
	
	if (GUILayout.Button (action_verb)) {
	    var c = BugEditorConfig.config;
	    // Only the responsibles become new defaults; the fix source is not stored back.
	    if (get_accept_responsible || get_fix_responsible || get_resolution_responsible) {
		if (get_accept_responsible)
		    c.defaultAcceptResponsible = accept_responsible;
		if (get_fix_responsible)
		    c.defaultFixResponsible = fix_responsible;
		if (get_resolution_responsible)
		    c.defaultResolutionResponsible = resolution_responsible;
	    }
	    
	    // Responsibles are stored on the bug as strings from ProjectDeveloperUtil.GetString.
	    // SetBug reads them back by enum name and falls back to the default when a string is not
	    // one.
	    if (get_accept_responsible)
		bug.SetAcceptResponsible(ProjectDeveloperUtil.GetString(accept_responsible));
	    if (get_fix_responsible)
		bug.SetFixResponsible(ProjectDeveloperUtil.GetString(fix_responsible));
	    if (get_fix_source)
		bug.fix_source = fix_source;
	    if (get_resolution_responsible)
		bug.SetResolutionResponsible(ProjectDeveloperUtil.GetString(resolution_responsible));

	    bug.comment = comment;
	    
	    // Assign, Reassign and Break go to AssignBug; Fix and AssignFix go to FixBug; Resolve and
	    // AssignFixResolve go to ResolveBug. Any other action calls none of them but still updates
	    // the overview below.
	    if (action == BugAssignAction.Assign
		|| action == BugAssignAction.Reassign
		|| action == BugAssignAction.Break) {
		BugUtility.AssignBug(bug);
	    } else if (action == BugAssignAction.Fix
		      || action == BugAssignAction.AssignFix) {
		BugUtility.FixBug(bug);    
	    } else if (action == BugAssignAction.Resolve
		      || action == BugAssignAction.AssignFixResolve) {
		BugUtility.ResolveBug(bug);
	    }

	    // A reassigned bug stays in the overview list with its new fixer; every other action
	    // removes it from the list.
	    if (action != BugAssignAction.Reassign) {
		parentOverview.RemoveFromList(bug);
	    } else
		parentOverview.UpdateBugFixer(bug.id, bug.fix_responsible);
		
	    parentOverview.Refresh();
	    if (window != null)
		window.CloseWindow();
	}
	
	GUI.enabled = true;
	// Cancel discards the inputs; the bug itself is changed only by the action button.
	if (GUILayout.Button ("Cancel")) {
	    parentOverview.ShowOverview();
	    if (window != null)
		window.CloseWindow();
	}
	
	GUILayout.EndHorizontal();

	GUILayout.EndScrollView();
        GUILayout.EndArea();
    }

    /// <summary>
    /// Draws the button that opens a picker and, on the first repaint after it opens, places the
    /// popup beside it. The alignment is changed on the shared skin, so it is restored at the end.
    /// </summary>
    public void ResponsibleField(string name, int index) {
        TextAnchor originalA = GUI.skin.button.alignment;
        GUI.skin.button.alignment = TextAnchor.MiddleLeft;

        if (GUILayout.Button(name)) {
            modular_fields[index] = true;
        }

        if (modular_fields[index]) {
            // GetLastRect gives the button's real position only during Repaint, so measuring waits
            // for that event.
            if (!modular_rect_ok[index] && Event.current.type == EventType.Repaint) {
                Rect win = GUILayoutUtility.GetLastRect();

                // The popup is 36 pixels plus 24 per name: with 5 names it is 156 high. The top is
                // clamped to Screen.height minus that height, so on a 600-high screen a button
                // ending at 500 puts the popup at 444.
                int height = 36 + 24 * ProjectDeveloper.GetNames(typeof(ProjectDeveloper)).Length;
                int maxHeight = Screen.height - height;
                float yPos = win.yMax >= maxHeight ? maxHeight : win.yMax;

                modular_rect[index] = new Rect(win.xMin + 100, yPos, 150, height);

                modular_rect_ok[index] = true;
            }
        }
        
        GUI.skin.button.alignment = originalA;
    }

    // GUI of the popup menu
    public void ModularResponsibleGUI(int index) {
	string[] names = ProjectDeveloper.GetNames(typeof(ProjectDeveloper));

	foreach (string n in names) {
	    if (GUILayout.Button (n )) {
		if (index == (int)FieldIndex.AcceptResponsible)
		    accept_responsible
			= (ProjectFixer)Enum.Parse(typeof(ProjectDeveloper), n);
		else if (index == (int)FieldIndex.FixResponsible)
		    fix_responsible
			= (ProjectFixer)Enum.Parse(typeof(ProjectDeveloper), n);
		else
		    resolution_responsible
			= (ProjectFixer)Enum.Parse(typeof(ProjectDeveloper), n);
		    
		// Closing also clears the measured rect, so the next opening places the popup again.
		modular_fields[index] = false;
		modular_rect_ok[index] = false;
	    }
	}
    }

    public void SetParentOverview(IBugOverview ov) {
	parentOverview = ov;
    }

    private IBugOverview parentOverview;

    public void SetActionVerb(string v) {
	action_verb = v;
    }

    /// <summary>
    /// Maps actions to inputs. Assign asks for the accept and fix responsibles; AssignFix adds the
    /// fix source; AssignFixResolve asks for all four. Reassign asks only for the fix responsible,
    /// Fix only for the fix source, and Break and Resolve only for the resolution responsible.
    /// </summary>
    public void SetBug (Bug b, BugAssignAction a) {
	action = a;

	get_accept_responsible
	    = (a == BugAssignAction.Assign
	       || a == BugAssignAction.AssignFix
	       || a == BugAssignAction.AssignFixResolve);
	get_fix_responsible
	    = (a == BugAssignAction.Assign
	       || a == BugAssignAction.AssignFix
	       || a == BugAssignAction.AssignFixResolve
	       || a == BugAssignAction.Reassign);
	get_fix_source = (a == BugAssignAction.Fix
			  || a == BugAssignAction.AssignFix
			  || a == BugAssignAction.AssignFixResolve);
	get_resolution_responsible
	    = (a == BugAssignAction.Break
	       || a == BugAssignAction.Resolve
	       || a == BugAssignAction.AssignFixResolve);

	bug = b;
	// A stored responsible that is empty or no longer an enum name falls back to the default.
	try {
	    if (get_accept_responsible) {
		// The ?? String.Empty keeps null away from Enum.IsDefined, which throws on null.
		if (Enum.IsDefined(typeof(ProjectFixer), bug.accept_responsible ?? String.Empty))
			accept_responsible = (ProjectFixer)Enum.Parse(
				typeof(ProjectFixer), bug.accept_responsible);
		else
		    accept_responsible = BugEditorConfig.config.defaultAcceptResponsible;
	    }
	    if (get_fix_responsible) {
		if (Enum.IsDefined(typeof(ProjectFixer), bug.fix_responsible ?? String.Empty))
			fix_responsible = (ProjectFixer)Enum.Parse(
			    typeof(ProjectFixer), bug.fix_responsible);
		else
		    fix_responsible = BugEditorConfig.config.defaultFixResponsible;
	    }
	    if (get_fix_source) {
		if (! String.IsNullOrEmpty(bug.fix_source))
		    fix_source = bug.fix_source;
		else
		    fix_source = BugEditorConfig.config.defaultFixSource;
	    }
	    if (get_resolution_responsible) {
		if (Enum.IsDefined(typeof(ProjectFixer), bug.resolution_responsible ?? String.Empty))
			resolution_responsible = (ProjectFixer)Enum.Parse(
				typeof(ProjectFixer), bug.resolution_responsible);
		else
		    resolution_responsible
			= BugEditorConfig.config.defaultResolutionResponsible;
	    }

	    // The comment is taken as stored, even when it is null or empty.
	    comment = bug.comment;
	} catch (Exception e) {
	    // An exception is logged, and any inputs not yet filled keep their earlier values.
	    Debug.LogError(e);
	}
    }
}
