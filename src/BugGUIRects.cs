/*
 * Holds the rectangles for one bug row's columns: id, priority, description, comment, and arrays
 * of label and button rects. The id and priority widths are fixed constants. UseParentRect copies
 * a parent rectangle's top and bottom onto every rect and keeps each one's horizontal position and
 * width, so all the cells line up with the row.
 */
using UnityEngine;

[System.Serializable]
public class BugGUIRects
{
    [System.NonSerialized]
    public const float id_rect_width = 32;
    [System.NonSerialized]
    public const float pri_rect_width = 20;

    private Rect _id_rect;
    private Rect _pri_rect;
    private Rect _desc_rect;
    private Rect _cmt_rect;

    private Rect[] _label_rects;
    private Rect[] _button_rects;

    public Rect id_rect {
        get { return this._id_rect; }
        set { this._id_rect = value; }
    }

    public Rect pri_rect {
        get { return this._pri_rect; }
        set { this._pri_rect = value; }
    }

    public Rect desc_rect {
        get { return this._desc_rect; }
        set { this._desc_rect = value; }
    }

    public Rect cmt_rect {
        get { return this._cmt_rect; }
        set { this._cmt_rect = value; }
    }

    public Rect[] label_rects {
        get { return this._label_rects; }
        set { this._label_rects = value; }
    }

    public Rect[] button_rects {
        get { return this._button_rects; }
        set { this._button_rects = value; }
    }

    public void UseParentRect (Rect parent)
    {
        // Rect is a struct and the property returns a copy, so each rect is edited in a local and
        // assigned back, or the change would be lost.
        var rect = id_rect;
        rect.yMin = parent.yMin;
        rect.yMax = parent.yMax;
        id_rect = rect;

        rect = pri_rect;
        rect.yMin = parent.yMin;
        rect.yMax = parent.yMax;
        pri_rect = rect;

        rect = desc_rect;
        rect.yMin = parent.yMin;
        rect.yMax = parent.yMax;
        desc_rect = rect;

        rect = cmt_rect;
        rect.yMin = parent.yMin;
        rect.yMax = parent.yMax;
        cmt_rect = rect;


        int i;
        // Array elements are edited in place; both arrays must be set before this is called, or
        // Length throws.
        for (i = 0; i < label_rects.Length; ++i) {
            label_rects[i].yMin = parent.yMin;
            label_rects[i].yMax = parent.yMax;
        }

        for (i = 0; i < button_rects.Length; ++i) {
            button_rects[i].yMin = parent.yMin;
            button_rects[i].yMax = parent.yMax;
        }
    }
}
