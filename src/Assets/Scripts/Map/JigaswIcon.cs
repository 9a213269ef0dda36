/*
 * Builds one positioned tier container per comma-separated module key of the assigned template.
 * The setter clones the "model" RectTransform once per key, places each clone at the x,y from that
 * module's MapRect, names it by its one-based position and stores it, so GetTierParent(i) returns
 * the container for module i. The setter must run before GetTierParent, since the array is only
 * created there.
 */
using DG.Tweening;
using System.Globalization;
using UnityEngine;

public class JigaswIcon : MonoBehaviour
{
    JigaswTemplate mJigaswTemplate;
    public JigaswTemplate SetJigaswTemplate { set
        {
            mJigaswTemplate = value;
            string[] lis_modelKey = mJigaswTemplate.ModuleMapKey.Split(',');
            TierParent = new RectTransform[lis_modelKey.Length];
            RectTransform tierModel = WJUtils.FindComponent<RectTransform>(gameObject, "model");
            for (int i = 0; i < lis_modelKey.Length; i++)
            {
                RectTransform parent = Instantiate(tierModel,transform);
                parent.gameObject.SetActive(true);
                parent.transform.localScale = Vector3.one;
                JigaswModelueTemplate temp = JigaswModelueTemplate.Tem(lis_modelKey[i]);
                string[] rect = temp.MapRect.Split(',');
                // Only the first two MapRect fields are read, with invariant culture; for example
                // "120.5,-40,64" places the clone at (120.5, -40).
                parent.anchoredPosition = new Vector2(float.Parse(rect[0], CultureInfo.InvariantCulture), float.Parse(rect[1], CultureInfo.InvariantCulture));
                parent.name = (i + 1).ToString();
                TierParent[i] = parent;
            }
        }
    }

    RectTransform[] TierParent;
    public RectTransform GetTierParent(int tier)
    {
        // The tier index is zero-based and is not range-checked.
        return TierParent[tier];
    }
}
