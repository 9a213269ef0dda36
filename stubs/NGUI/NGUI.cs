// Replacement for the NGUI members the game calls (PBase, PopupBoxBase, Store, StoreItem, ButtonEffect,
// AutoFollowingCamera, AssetsBundleManager, JigsawResult), written from those callers. No rendering:
// widgets keep their values, UILabel / UISprite describe themselves for Player.Show, and a tap on an NGUI
// object (NGUITools.NGUITap, called by the host's Player.Tap) runs its UIButton's onClick and sends
// "OnClick" to it, as NGUI does.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public int depth;
}

public class UIWidget : MonoBehaviour
{
    public int depth;
    public float alpha = 1f;
}

public class UISprite : UIWidget, IDescribe
{
    public string spriteName;

    // Sizes the widget to its sprite's pixels: there are no pixels here.
    public void MakePixelPerfect() { }

    string IDescribe.Describe() => spriteName == null ? null : "sprite=" + spriteName;
}

public class UILabel : UIWidget, IDescribe
{
    public string text = "";

    // Same form as UnityEngine.UI.Text's.
    string IDescribe.Describe() =>
        "text=\"" + (text ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "") + "\"";
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public string normalSprite, hoverSprite, pressedSprite, disabledSprite;
}

public class UICamera : MonoBehaviour
{
    public bool allowMultiTouch = true;

    // The camera of the first active UICamera.
    public static Camera mainCamera
    {
        get
        {
            UICamera ui = FindObjectOfType<UICamera>();
            return ui != null ? ui.GetComponent<Camera>() : null;
        }
    }
}

public class UIRoot : MonoBehaviour
{
    public float pixelSizeAdjustment = 1f;
}

public class UIAtlas : MonoBehaviour { }

// Scales its object from `from` to `to` over `duration` seconds on the player loop.
public class TweenScale : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public Vector3 from = Vector3.one, to = Vector3.one;
    public float duration = 1f;
    public Style style = Style.Once;
    float mFactor;

    void Update()
    {
        mFactor += Time.deltaTime / Math.Max(duration, 1e-5f);
        if (mFactor >= 1f && style == Style.Once) { mFactor = 1f; enabled = false; }
        float f = style == Style.PingPong ? 1f - Math.Abs(1f - mFactor % 2f) : style == Style.Loop ? mFactor % 1f : mFactor;
        transform.localScale = Vector3.LerpUnclamped(from, to, f);
    }
}

// A callback for NGUI events: a delegate, or a method (any visibility, no parameters) named on a target.
public class EventDelegate
{
    public delegate void Callback();

    readonly Callback mCallback;
    readonly MonoBehaviour mTarget;
    readonly string mMethodName;

    public EventDelegate(Callback call) { mCallback = call; }
    public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

    public void Execute()
    {
        if (mCallback != null) { mCallback(); return; }
        if (mTarget == null) return;
        if (Magic.Find(mTarget.GetType(), mMethodName, 0) == null)
            Debug.LogError("EventDelegate: " + mTarget.GetType().Name + " has no method " + mMethodName + "()");
        else
            Magic.Message(mTarget, mMethodName);
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (var d in list.ToArray()) d?.Execute();
    }
}

public static class NGUITools
{
    public static T AddChild<T>(GameObject parent) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
            go.layer = parent.layer;
        }
        return go.AddComponent<T>();
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
        {
            T c = t.GetComponent<T>();
            if (c != null) return c;
        }
        return null;
    }

    // The host's tap on an NGUI object (one with a UIButton or a widget). false: not an NGUI object.
    // An NGUI click reaches an object whose collider (if any) is enabled and that no active screen-wide
    // collider of a higher-drawn widget (the game's "event masks") covers; it runs the UIButton's onClick
    // when the button is enabled, and sends "OnClick" to the object.
    internal static bool NGUITap(GameObject go)
    {
        UIButton button = go.GetComponent<UIButton>();
        if (button == null && go.GetComponent<UIWidget>() == null) return false;
        Collider own = go.GetComponent<Collider>();
        if (own != null && !own.enabled)
            throw new InvalidOperationException("NGUI tap on '" + go.name + "': its collider is disabled");
        (int, int) order = DrawOrder(go);
        foreach (UIWidget w in UnityEngine.Object.FindObjectsOfType<UIWidget>())
        {
            BoxCollider box = w.GetComponent<BoxCollider>();
            if (w.gameObject == go || box == null || !box.enabled || box.size.x < Screen.width || box.size.y < Screen.height) continue;
            if (DrawOrder(w.gameObject).CompareTo(order) > 0)
                throw new InvalidOperationException("NGUI tap on '" + go.name + "': covered by '" + w.name + "'");
        }
        if (button != null && button.enabled) EventDelegate.Execute(button.onClick);
        go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        return true;
    }

    // NGUI draws by panel depth, then widget depth.
    static (int, int) DrawOrder(GameObject go)
    {
        UIPanel panel = FindInParents<UIPanel>(go);
        UIWidget widget = go.GetComponent<UIWidget>();
        return (panel != null ? panel.depth : 0, widget != null ? widget.depth : 0);
    }
}
