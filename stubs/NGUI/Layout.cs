// Replacement of the NGUI toolkit's layout, tweens and drag and drop (global namespace): grids and
// tables place their active children in order, tweens run over game time and call back when done.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>A grid or table: lays out its children on Reposition, and on the next frame when repositionNow is set.</summary>
public abstract class UIWidgetContainer : MonoBehaviour
{
    public bool hideInactive = true;
    public bool repositionNow;

    /// <summary>The children that are laid out, in order.</summary>
    public List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        foreach (Transform t in transform)
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        return list;
    }

    public abstract void Reposition();

    private void Update()
    {
        if (repositionNow) Reposition();
    }
}

public class UIGrid : UIWidgetContainer
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine;

    public override void Reposition()
    {
        repositionNow = false;
        List<Transform> children = GetChildList();
        for (int i = 0; i < children.Count; i++)
        {
            int line = maxPerLine > 0 ? i / maxPerLine : 0;
            int cell = maxPerLine > 0 ? i % maxPerLine : i;
            Vector3 p = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * cell, -cellHeight * line, 0f)
                : new Vector3(cellWidth * line, -cellHeight * cell, 0f);
            p.z = children[i].localPosition.z;
            children[i].localPosition = p;
        }
    }
}

public class UITable : UIWidgetContainer
{
    public int columns;
    public Vector2 padding;

    /// <summary>Places the children in rows of columns (one column when 0), each row below the tallest of the previous one.</summary>
    public override void Reposition()
    {
        repositionNow = false;
        List<Transform> children = GetChildList();
        int cols = columns > 0 ? columns : 1;
        float y = 0f;
        for (int row = 0; row * cols < children.Count; row++)
        {
            float x = 0f, rowHeight = 0f;
            foreach (Transform t in children.Skip(row * cols).Take(cols))
            {
                Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t);
                t.localPosition = new Vector3(x + padding.x - b.min.x, y - padding.y - b.max.y, t.localPosition.z);
                // Each child moves right by its own width, so cells line up in columns only when
                // their widths match; NGUI's UITable sizes each column by its widest cell.
                x += b.size.x + padding.x * 2f;
                rowHeight = Mathf.Max(rowHeight, b.size.y + padding.y * 2f);
            }
            y -= rowHeight;
        }
    }
}

public static class NGUITools
{
    public static void DestroyChildren(Transform t)
    {
        foreach (Transform child in t)
        {
            child.parent = null;
            Object.Destroy(child.gameObject);
        }
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go == null ? null : go.GetComponentInParent<T>();
    }

    public static T FindInParents<T>(Transform t) where T : Component
    {
        return t == null ? null : t.gameObject.GetComponentInParent<T>();
    }

    /// <summary>Widgets follow their new parent's panel; nothing is drawn here, so there is nothing to redo.</summary>
    public static void MarkParentAsChanged(GameObject go) { }
}

public static class NGUIMath
{
    /// <summary>The bounds of the active widgets under t, in t's local space.</summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform t)
    {
        bool any = false;
        var bounds = new Bounds(Vector3.zero, Vector3.zero);
        foreach (UIWidget w in t.GetComponentsInChildren<UIWidget>())
        {
            Vector2 po = w.pivotOffset;
            float x0 = -po.x * w.width, y0 = -po.y * w.height;
            foreach (Vector3 corner in new[] { new Vector3(x0, y0, 0), new Vector3(x0 + w.width, y0 + w.height, 0) })
            {
                Vector3 p = t.InverseTransformPoint(w.transform.TransformPoint(corner));
                if (!any) { bounds = new Bounds(p, Vector3.zero); any = true; }
                else bounds.Encapsulate(p);
            }
        }
        return bounds;
    }
}

public static class EventDelegate
{
    public delegate void Callback();
}

/// <summary>Runs from its start value to its end value over game time, after delay, for duration.</summary>
public abstract class UITweener : MonoBehaviour
{
    public float delay;
    public float duration = 1f;
    public int tweenGroup;
    public GameObject eventReceiver;
    public string callWhenFinished;

    private readonly List<EventDelegate.Callback> onFinished = new List<EventDelegate.Callback>();
    private float factor;
    private float direction = 1f;
    private float startAt = -1f;


    protected abstract void OnUpdate(float factor, bool isFinished);

    public virtual void SetStartToCurrentValue() { }
    public virtual void SetEndToCurrentValue() { }

    public void Sample(float f, bool isFinished) { OnUpdate(Mathf.Clamp01(f), isFinished); }

    public void AddOnFinished(EventDelegate.Callback callback)
    {
        if (!onFinished.Contains(callback)) onFinished.Add(callback);
    }

    public void PlayForward() { Play(true); }

    public void Play(bool forward)
    {
        direction = forward ? 1f : -1f;
        enabled = true;
        Update();
    }

    public void ResetToBeginning()
    {
        startAt = -1f;
        factor = direction > 0 ? 0f : 1f;
        Sample(factor, false);
    }

    private void Update()
    {
        if (startAt < 0f) startAt = Time.time + delay;
        if (Time.time < startAt) return;
        // Time runs linearly and the tween plays once; NGUI's tweener also shapes time with an
        // animation curve and can loop or ping-pong.
        factor += (duration > 0f ? Time.deltaTime / duration : 1f) * direction;
        if (factor >= 1f || factor <= 0f || duration <= 0f)
        {
            factor = direction > 0 ? 1f : 0f;
            Sample(factor, true);
            enabled = false;
            startAt = -1f;
            foreach (EventDelegate.Callback callback in onFinished.ToArray()) callback();
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
                eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
        }
        else Sample(factor, false);
    }

    /// <summary>Starts a tween of that kind on go (added if it lacks one) from its beginning.</summary>
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>() ?? go.AddComponent<T>();
        comp.startAt = -1f;
        comp.duration = duration;
        comp.factor = 0f;
        comp.direction = 1f;
        comp.eventReceiver = null;
        comp.callWhenFinished = null;
        comp.enabled = true;
        return comp;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    public bool worldSpace;

    public Vector3 value
    {
        get { return worldSpace ? transform.position : transform.localPosition; }
        set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
    }

    protected override void OnUpdate(float f, bool isFinished) { value = Vector3.LerpUnclamped(from, to, f); }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;

    protected override void OnUpdate(float f, bool isFinished) { transform.localScale = Vector3.LerpUnclamped(from, to, f); }
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;

    protected override void OnUpdate(float f, bool isFinished)
    {
        float a = from + (to - from) * f;
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) w.alpha = a;
        else { UIPanel p = GetComponent<UIPanel>(); if (p != null) p.alpha = a; }
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white, to = Color.white;

    protected override void OnUpdate(float f, bool isFinished)
    {
        UIWidget w = GetComponent<UIWidget>();
        // Only a UIWidget is coloured here; NGUI's TweenColor also colours a light or a renderer's
        // material.
        if (w != null) w.color = Color.Lerp(from, to, f);
    }
}

/// <summary>Where dragged items are parented while they are dragged.</summary>
public class UIDragDropRoot : MonoBehaviour
{
    public static Transform root;

    private void OnEnable() { root = transform; }
    private void OnDisable() { if (root == transform) root = null; }
}

/// <summary>An item that can be dragged and dropped on a surface: StartDragging, then StopDragging(surface).</summary>
public class UIDragDropItem : MonoBehaviour
{
    public static List<UIDragDropItem> draggedItems = new List<UIDragDropItem>();

    protected Transform mTrans;
    protected Transform mParent;
    protected UIRoot mRoot;
    protected Collider mCollider;
    protected bool mDragging;

    protected virtual void Awake()
    {
        mTrans = transform;
        mCollider = GetComponent<Collider>();
    }

    public virtual void StartDragging()
    {
        if (mDragging) return;
        mDragging = true;
        OnDragDropStart();
    }

    public void StopDragging(GameObject surface)
    {
        if (!mDragging) return;
        mDragging = false;
        OnDragDropRelease(surface);
    }

    protected virtual void OnDragDropStart()
    {
        if (!draggedItems.Contains(this)) draggedItems.Add(this);
        mParent = mTrans.parent;
        mRoot = NGUITools.FindInParents<UIRoot>(mParent);
        // The collider stays enabled while the item is dragged, where NGUI's item turns it off
        // until release.
        if (UIDragDropRoot.root != null) mTrans.parent = UIDragDropRoot.root;
    }

    protected virtual void OnDragDropRelease(GameObject surface)
    {
        // The item always returns to its first parent; NGUI's item instead moves under a
        // UIDragDropContainer found above the surface, when there is one.
        mTrans.parent = mParent;
        OnDragDropEnd(surface);
    }

    protected virtual void OnDragDropEnd(GameObject surface)
    {
        draggedItems.Remove(this);
    }
}
