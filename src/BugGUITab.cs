/*
 * Describes one tab of the bug list: its name, its buttons, and flags for which columns or filters
 * the tab shows. It is only plain get/set properties over private fields, with no checks or logic,
 * so flags default to false and the name and buttons to null until set.
 */
using UnityEngine;

[System.Serializable]
public class BugGUITab
{
    private string _name;
    private BugGUIButton[] _buttons;
    private bool _show_state;
    private bool _show_acceptor;
    private bool _show_fixer;
    private bool _show_fixer_filter;
    private bool _show_fix_source;
    private bool _show_resolver;
    private bool _show_contact;

    public string name {
        get { return this._name; }
        set { this._name = value; }
    }

    public BugGUIButton[] buttons {
        get { return this._buttons; }
        set { this._buttons = value; }
    }

    public bool show_state {
        get { return this._show_state; }
        set { this._show_state = value; }
    }

    public bool show_acceptor {
        get { return this._show_acceptor; }
        set { this._show_acceptor = value; }
    }

    public bool show_fixer {
        get { return this._show_fixer; }
        set { this._show_fixer = value; }
    }

    public bool show_fixer_filter {
        get { return this._show_fixer_filter; }
        set { this._show_fixer_filter = value; }
    }

    public bool show_fix_source {
        get { return this._show_fix_source; }
        set { this._show_fix_source = value; }
    }

    public bool show_resolver {
        get { return this._show_resolver; }
        set { this._show_resolver = value; }
    }

    public bool show_contact {
        get { return this._show_contact; }
        set { this._show_contact = value; }
    }
}
