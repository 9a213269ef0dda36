// Plain stand-in for the Unity engine: UnityEngine.UI graphics (Graphic, MaskableGraphic, Image, RawImage,
// Text) and CanvasRenderer. Nothing is drawn: a graphic keeps its values, and Player.Show prints
// Text / Image / RawImage through IDescribe. CrossFadeAlpha fades the CanvasRenderer alpha over time,
// advanced by the player loop (Player.Ticked); on an inactive object or with duration <= 0 it sets the
// target at once, and a fade stops where it is when the object goes inactive.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class CanvasRenderer : Component
    {
        float mAlpha = 1f;
        public void SetAlpha(float alpha) => mAlpha = alpha;
        public float GetAlpha() => mAlpha;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public RectTransform rectTransform => transform as RectTransform;
        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();

        public virtual void SetVerticesDirty() { }

        // ---- CrossFadeAlpha, advanced by Player.Ticked ----
        struct Fade { public float From, To, Duration, Elapsed; }
        static readonly Dictionary<Graphic, Fade> sFades = new Dictionary<Graphic, Fade>(ReferenceEqualityComparer.Instance);

        static Graphic()
        {
            Player.Ticked += TickFades;
            Player.Resetting += () => sFades.Clear();
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            var cr = canvasRenderer;
            sFades.Remove(this);
            if (duration <= 0f || !gameObject.activeInHierarchy) { cr.SetAlpha(alpha); return; }
            sFades[this] = new Fade { From = cr.GetAlpha(), To = alpha, Duration = duration };
        }

        static void TickFades(float deltaTime)
        {
            if (sFades.Count == 0) return;
            foreach (var g in new List<Graphic>(sFades.Keys))
            {
                if (g == null || !g.gameObject.activeInHierarchy) { sFades.Remove(g); continue; }
                var f = sFades[g];
                f.Elapsed += deltaTime;
                float k = Mathf.Clamp01(f.Elapsed / f.Duration);
                g.canvasRenderer.SetAlpha(Mathf.Lerp(f.From, f.To, k));
                if (k >= 1f) sFades.Remove(g); else sFades[g] = f;
            }
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic, IDescribe
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }

        string IDescribe.Describe() => m_Sprite != null ? "sprite=" + m_Sprite.name : null;
    }

    public class RawImage : MaskableGraphic, IDescribe
    {
        [SerializeField] Texture m_Texture;
        [SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture { get => m_Texture; set => m_Texture = value; }
        public Rect uvRect { get => m_UVRect; set => m_UVRect = value; }

        string IDescribe.Describe() => m_Texture != null ? "texture=" + m_Texture.name : null;
    }

    public class Text : MaskableGraphic, IDescribe
    {
        [SerializeField] string m_Text = "";

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }

        string IDescribe.Describe() =>
            "text=\"" + m_Text.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "") + "\"";
    }
}
