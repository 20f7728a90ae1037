/*
 * Draws an IMGUI detail view for the single bug passed to SetBug and reports edits to the
 * IBugOverview passed to SetParentOverview, which must be set before OnGUI runs with a bug. OnGUI
 * lays out the response texture, a read-only description, an editable comment, the bug's metadata
 * and two pop-up-like fields for priority and contact responsible. A pop-up is drawn as a
 * GUI.Window from the modular, popup_name and modular_rect state that PopupLikeField sets, and the
 * window callbacks or a click outside the window clear it. Each change updates the local Bug, then
 * the overview (Update…, then Refresh), then the server, which gets a command string and a value
 * string over a fresh ServerConnection.EditorConnection.
 */
using UnityEngine;

[System.Serializable]
public class BugDetailsGUI
{
    /// <summary>
    /// Stays null until SetBug; while null, OnGUI returns before opening any layout group.
    /// </summary>
    private Bug bug = null;
    private string bugTime;
    private Texture2D responseAsTexture = null;
    /// <summary>
    /// Enum copies of the bug's priority and contact strings; OnGUI compares them with the values
    /// saved before the pop-up fields to detect a change.
    /// </summary>
    private BugPriority priority;
    private ProjectDeveloper contact_responsible;
    private Vector2 scrollPos = new Vector2 ();

    /// <summary>
    /// True while a pop-up is open; the window is drawn only once modular_rect_ok shows that
    /// modular_rect has been computed on a Repaint pass.
    /// </summary>
    private bool modular = false;
    private PopupName popup_name;
    private Rect modular_rect = new Rect ();
    private bool modular_rect_ok = false;

    private IBugOverview parentOverview;

    [System.Serializable]
    public enum PopupName
    {
        ContactResponsible = 0,
        Priority = 1,
    }

    public void OnGUI ()
    {
        int fontSize = 20;
        int marginSize = 10;

        // The RGB channels are saved before the disabled description changes GUI.color, so the
        // colour can be rebuilt afterwards with the current alpha.
        float r = GUI.color.r;
        float g = GUI.color.g;
        float b = GUI.color.b;

        GUIStyle style = new GUIStyle (GUI.skin.label);
        style.fontSize = fontSize;

        if (bug == null)
            return;

        // Both pop-ups use window id 0 because at most one is open at a time.
        if (modular == true && modular_rect_ok == true) {
            if (popup_name == PopupName.Priority)
                GUI.Window (0, modular_rect, ModularPriorityGUI, "Priority");
            else if (popup_name == PopupName.ContactResponsible)
                GUI.Window (0, modular_rect, ModularResponsibleGUI, "Contact responsible");

            /* OnGUI is called at least two times, if user clicked
			 * somewhere away from modular window -- it makes it disappear. */
            if (Event.current.type == EventType.MouseDown) {
                // A click inside the window is consumed so the controls under it ignore it; a
                // click outside closes the pop-up and clears modular_rect_ok, so the rectangle is
                // recomputed the next time a pop-up opens.
                if (modular_rect.Contains (Event.current.mousePosition))
                    Event.current.Use ();
                else {
                    modular = false;
                    modular_rect_ok = false;
                }
            }
        }

        GUILayout.BeginArea (new Rect (0, 0, Screen.width, Screen.height));

        GUILayout.Label ("Bug #" + bug.id, style);
        scrollPos = GUILayout.BeginScrollView (scrollPos);

        GUILayout.Space (5);

        // Bug response as texture (if any)
        Rect texturePlane;
        if (responseAsTexture)
        {
            // Reserves a 200 px tall row; ScaleToFit keeps the texture's aspect ratio inside it.
            texturePlane = GUILayoutUtility.GetRect (0, 200);
            GUI.DrawTexture (texturePlane, responseAsTexture, ScaleMode.ScaleToFit, true);
        }

        GUILayout.Space (5);

        // Description field
        style = new GUIStyle (GUI.skin.textArea);
        // This style, with a margin on all sides except the bottom, is reused for the comment area
        // below.
        style.margin = new RectOffset (marginSize, marginSize, marginSize, 0);

        Color color = new Color (r, g, b, GUI.color.a);
        // With GUI.enabled false the description can be shown but not edited; GUI.color is
        // restored right after so later controls draw normally.
        GUI.enabled = false;
        GUI.color = new Color (color.r, color.g, color.b, 2f);
        GUILayout.TextArea (bug.description, style);
        GUI.color = color;

        GUI.enabled = true;

        // Comment field
        GUILayout.Space (5);

        GUILayout.Label ("Comment:");
        // Edits go straight into bug.comment on every pass but reach the server only when Save is
        // pressed.
        bug.comment = GUILayout.TextArea (bug.comment, style);
        if (GUILayout.Button ("Save comment")) {
            // Each send opens its own connection and writes two length-prefixed BinaryWriter
            // strings: "Update <id>" and then the comment text; the writer and client are closed
            // afterwards.
            var clnt = ServerConnection.EditorConnection ();
            var stream = clnt.GetStream ();
            var bw = new System.IO.BinaryWriter (stream);

            bw.Write ("Update " + bug.id);
            bw.Write (bug.comment);

            Debug.Log ("Sent update to server: Bug #" + bug.id);

            bw.Close ();
            clnt.Close ();

            this.parentOverview.UpdateBugComment (bug.id, bug.comment);
            this.parentOverview.Refresh ();
        }
                           

        GUILayout.Space (5);

        // Filled just before each pop-up field is drawn and checked after EndScrollView to decide
        // whether an update must be sent.
        BugPriority priority_old;
        ProjectDeveloper contact_responsible_old;

        GUILayout.BeginHorizontal ();
        {
            GUILayout.BeginVertical ();
            {
                // This label column and the value column beside it are matched by row order.
                GUILayout.Label ("State:");
                GUILayout.Label ("Time:");
                GUILayout.Label ("IP:");
                GUILayout.Label ("Email:");
                GUILayout.Label ("Priority:");
                GUILayout.Label ("Scene:");
                GUILayout.Label ("Build:");
                GUILayout.Label ("Accept responsible:");
                GUILayout.Label ("Fix responsible:");
                GUILayout.Label ("Fix source:");
                GUILayout.Label ("Resolution responsible:");
                GUILayout.Label ("Contact responsible:");
            }
            GUILayout.EndVertical ();

            GUILayout.BeginVertical ();
            {
                GUILayout.Label (System.Enum.GetName (typeof (BugState), bug.state));
                GUILayout.Label (bug.timeAsString);
                GUILayout.Label (bug.address);
                GUILayout.Label (bug.email);

                priority_old = this.priority;
                // Priority can be changed only when the overview is not running in the editor.
                if (parentOverview.InEditor () == false)
                    this.PopupLikeField (PopupName.Priority, "" + this.priority, System.Enum.GetValues (typeof (BugPriority)).Length);

                GUILayout.Label (bug.scene);
                GUILayout.Label (bug.build_name);
                GUILayout.Label (bug.accept_responsible);
                GUILayout.Label (bug.fix_responsible);
                GUILayout.Label (bug.fix_source);
                GUILayout.Label (bug.resolution_responsible);

                contact_responsible_old = this.contact_responsible;
                if (parentOverview.InEditor () == false)
                    this.PopupLikeField (PopupName.ContactResponsible, "" + this.contact_responsible, System.Enum.GetNames (typeof (ProjectDeveloper)).Length);
                
            }
            GUILayout.EndVertical ();
        }
        GUILayout.EndHorizontal ();

        if (GUILayout.Button ("Attachments"))
            parentOverview.ShowAttachments (bug);

        if (parentOverview.InEditor () == false) {

            GUILayout.Space (5);

            if (GUILayout.Button ("Back"))
                parentOverview.ShowOverview ();
        }

        GUILayout.EndScrollView ();

        // If priority was changed -- send update to the server
        if (this.priority != priority_old) {
            // First: update local copy
            bug.SetPriority (System.Enum.GetName (typeof (BugPriority), this.priority));
            this.parentOverview.UpdatePriority (bug.id, bug.priority);
            this.parentOverview.Refresh ();

            // Now actually send update message
            var clnt = ServerConnection.EditorConnection ();
            var stream = clnt.GetStream ();
            var bw = new System.IO.BinaryWriter (stream);

            bw.Write ("BugPriority " + bug.id);
            bw.Write (bug.priority);

            bw.Close ();
            clnt.Close ();
        }

        // If contact responsible was changed -- send update
        if (this.contact_responsible != contact_responsible_old) {
            // ProjectDeveloperUtil.GetString turns the enum into the string stored on the bug and
            // sent as "ContactResponsible <id>".
            var str = ProjectDeveloperUtil.GetString (this.contact_responsible);
            bug.SetContactResponsible (str);
            this.parentOverview.UpdateContactResponsible (bug.id, bug.contact_responsible);
            this.parentOverview.Refresh ();

            // Now actually sens update message
            var clnt = ServerConnection.EditorConnection ();
            var stream = clnt.GetStream ();
            var bw = new System.IO.BinaryWriter (stream);

            bw.Write ("ContactResponsible " + bug.id);
            bw.Write (bug.contact_responsible);

            bw.Close ();
            clnt.Close ();

        }

        GUILayout.EndArea ();
    }

    /// <summary>
    /// Draws a left-aligned button showing the current value; clicking it opens the pop-up named by
    /// pn, and fields_num sets the pop-up's height.
    /// </summary>
    public void PopupLikeField (PopupName pn, string name, int fields_num)
    {
        var alignment = GUI.skin.button.alignment;
        // The alignment belongs to the shared skin style, so it is restored at the end to leave
        // other buttons centred.
        GUI.skin.button.alignment = TextAnchor.MiddleLeft;
        if (GUILayout.Button (name)) {
            modular = true;
            popup_name = pn;
        }

        // GetLastRect gives the button's real position only during Repaint, so the pop-up rect is
        // computed on the first Repaint after opening and then kept.
        if (modular == true && modular_rect_ok == false && Event.current.type == EventType.Repaint) {
            var r = GUILayoutUtility.GetLastRect ();
            /* 24 -- height of buttons in popups and I want 6px margin (at top and bottom)
             * 36 -- just magick number, built from the height of title and the
             *       dragging-handle, which I don't use
             * */
            var height = 36 + 24 * fields_num;
            var max_height = Screen.height - height;
            // The window's top is clamped so the window stays on screen: with Screen.height 600
            // and 3 entries (height 36 + 72 = 108), max_height is 492, so a button ending at y 520
            // puts the window at y 492.
            var ybottom = r.yMax >= max_height ? max_height : r.yMax;

            // The window is 150 px wide and starts 100 px right of the button's left edge.
            modular_rect = new Rect (r.xMin + 100, ybottom, 150, height);
            modular_rect_ok = true;
        }

        GUI.skin.button.alignment = alignment;
    }


    /// <summary>
    /// Window callback: picking an entry sets the priority, updates the overview and sends it to the
    /// server only when it differs, then closes the pop-up either way.
    /// </summary>
    public void ModularPriorityGUI (int index)
    {
        var vals = System.Enum.GetNames (typeof (BugPriority));

        for (int i = 0; i < vals.Length; ++i) {
            if (GUILayout.Button (vals[i])) {
                var priority_old = this.priority;
                // Names come from GetNames, so Parse always finds a match here.
                this.priority = (BugPriority)System.Enum.Parse (typeof (BugPriority), vals[i]);

                    // Now actually send update message
                if (priority_old != this.priority)
                    {
                    bug.SetPriority (System.Enum.GetName (typeof (BugPriority), this.priority));
                    this.parentOverview.UpdatePriority (bug.id, bug.priority);
                    this.parentOverview.Refresh ();

                    var clnt = ServerConnection.EditorConnection ();
                    var stream = clnt.GetStream ();
                    var bw = new System.IO.BinaryWriter (stream);

                    bw.Write ("BugPriority " + bug.id);
                    bw.Write (bug.priority);
                    bw.Close ();
                    clnt.Close ();
                }
                // The pop-up closes even when the same value is picked again, and its rect is
                // recomputed the next time it opens.
                this.modular = false;
                this.modular_rect_ok = false;
            }
        }
    }

    /// <summary>
    /// Window callback for the contact pop-up: it works like ModularPriorityGUI but over
    /// ProjectDeveloper names and sends "ContactResponsible &lt;id&gt;".
    /// </summary>
    public void ModularResponsibleGUI (int index)
    {
        var vals = System.Enum.GetNames (typeof (ProjectDeveloper));

        for (int i = 0; i < vals.Length; ++i) {
            if (GUILayout.Button (vals[i])) {
                var chresp_old = this.contact_responsible;
                this.contact_responsible = (ProjectDeveloper)System.Enum.Parse (typeof (ProjectDeveloper), vals[i]);

                // Now actually sens update message
                if (chresp_old != this.contact_responsible) {
                    bug.SetContactResponsible (ProjectDeveloperUtil.GetString (this.contact_responsible));
                    this.parentOverview.UpdateContactResponsible (bug.id, bug.contact_responsible);
                    this.parentOverview.Refresh ();
                    var clnt = ServerConnection.EditorConnection ();
                    var stream = clnt.GetStream ();
                    var bw = new System.IO.BinaryWriter (stream);

                    bw.Write ("ContactResponsible " + bug.id);
                    bw.Write (bug.contact_responsible);
                    bw.Close ();
                    clnt.Close ();
                }
                this.modular = false;
                this.modular_rect_ok = false;
            }
        }
    }

    /*
     * Setters
     * */
    public void SetParentOverview (IBugOverview ov)
    {
        this.parentOverview = ov;
    }

    public void SetBug (Bug b)
    {
        // Only show 'interesting' data, not whole timestamp:
        // don't show seconds or milliseconds
        this.bugTime = b.time.ToString ("yyyy-MM-dd HH:mm");

        // The texture is fetched once here, not on every OnGUI pass.
        this.bug = b;
        this.responseAsTexture = BugUtility.GetTexture (bug);
        
        try {
            // Enum.Parse throws on a null or unknown name, so an unknown priority is shown as Low.
            this.priority = (BugPriority)System.Enum.Parse (typeof (BugPriority), bug.priority);
        } catch (System.Exception) {
            this.priority = BugPriority.Low;
        }
        try {
            // An unknown or missing contact falls back to ProjectDeveloper.Any.
            this.contact_responsible = (ProjectDeveloper)System.Enum.Parse (typeof (ProjectDeveloper), bug.contact_responsible);
        } catch (System.Exception) {
            this.contact_responsible = ProjectDeveloper.Any;
        }
    }
}
