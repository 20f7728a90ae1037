/*
 * Stores, in plain get/set properties over private fields, one button's name, an action that takes
 * a Bug, a colour and three flags, and a width weight.
 */
using UnityEngine;

[System.Serializable]
public class BugGUIButton
{
    private string _name;
    private System.Action<Bug> _action;
    private bool _need_screenshot;
    private bool _colorize;
    /// <summary>
    /// Until it is set, this is the default Color, with all four components zero, so it is
    /// transparent black.
    /// </summary>
    private Color _color;
    private bool _need_confirmation;
    /// <summary>
    /// Width in columns; GetBugGUIRects multiplies the column width by it.
    /// </summary>
    private float _weight = 1;

    public string name {
        get { return this._name; }
        set { this._name = value; }
    }

    public System.Action<Bug> action {
        get { return this._action; }
        set { this._action = value; }
    }

    public bool need_screenshot {
        get { return this._need_screenshot; }
        set { this._need_screenshot = value; }
    }

    public bool colorize {
        get { return this._colorize; }
        set { this._colorize = value; }
    }

    public Color color {
        get { return this._color; }
        set { this._color = value; }
    }

    public bool need_confirmation {
        get { return this._need_confirmation; }
        set { this._need_confirmation = value; }
    }

    public float weight {
        get { return this._weight; }
        set { this._weight = value; }
    }
}
