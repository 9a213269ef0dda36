/*
 * Shows the player's total star and crown counts from GameArchives and refreshes them every 0.1 s.
 * The crown group is visible only in the B branch of the A/B test. The "X" variants stay hidden
 * but their labels are still updated.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StarPanel : MonoBehaviour
{
    void Start()
    {
        // All eight children must exist by these names, because Start and UpdateStarCount use them
        // without null checks.
        star = WJUtils.FindComponent<RectTransform>(gameObject, "star");
        crown = WJUtils.FindComponent<RectTransform>(gameObject, "crown");
        lb_starcount = WJUtils.FindComponent<Text>(gameObject, "lb_starcount");
        lb_crowncount = WJUtils.FindComponent<Text>(gameObject, "lb_crowncount");
        starX = WJUtils.FindComponent<RectTransform>(gameObject, "starX");
        crownX = WJUtils.FindComponent<RectTransform>(gameObject, "crownX");
        lb_starcountX = WJUtils.FindComponent<Text>(gameObject, "lb_starcountX");
        lb_crowncountX = WJUtils.FindComponent<Text>(gameObject, "lb_crowncountX");


        star.gameObject.SetActive(true);
        crown.gameObject.SetActive(GameArchives.IsABTestingForB);
        starX.gameObject.SetActive(false);
        crownX.gameObject.SetActive(false);

        // The first refresh happens immediately, then every 0.1 s for as long as the component is
        // enabled.
        InvokeRepeating("UpdateStarCount", 0f, 0.1f);
    }
    void UpdateStarCount()
    {
        // Concatenating with string.Empty converts the integer count to text.
        lb_starcount.text = string.Empty + GameArchives.GetAllStarCount();
        lb_crowncount.text = string.Empty + GameArchives.GetAllCrownCount();
        lb_starcountX.text = string.Empty + GameArchives.GetAllStarCount();
        lb_crowncountX.text = string.Empty + GameArchives.GetAllCrownCount();
    }
    RectTransform star;
    RectTransform crown;
    RectTransform starX;
    RectTransform crownX;
    Text lb_starcount;
    Text lb_crowncount;
    Text lb_starcountX;
    Text lb_crowncountX;
}
