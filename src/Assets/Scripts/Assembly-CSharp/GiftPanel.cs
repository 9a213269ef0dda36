/*
 * Registers two animation-event callbacks: one plays the gift sound effect, and the other destroys
 * this object when the animation ends.
 */
using UnityEngine;

public class GiftPanel : MonoBehaviour
{

    void Start ()
    {
        var anim = gameObject.GetComponent<UGUIAnimationEvent> ();
        anim.SetCallBackEvent ("AnimationEndDestroy", AnimationEndDestroy);
        anim.SetCallBackEvent ("PlayGiftSound", PlayGiftSound);
    }

    void PlayGiftSound ()
    {
        Common.PlaySoundEffect ("SFX:gift");
    }

    void AnimationEndDestroy ()
    {
        Destroy (gameObject);
    }
}
