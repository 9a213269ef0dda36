/*
 * Scrolls a RawImage by rewriting its uvRect. Start and Update size the rect either to the ratio
 * of rect size to texture pixels (NeedSelfAdaption) or to a width-proportional value with height
 * 1.
 */
using UnityEngine;
using UnityEngine.UI;
public class RawImageMove : MonoBehaviour {

    public float VerticalSpeed = 5;
    public float HorizontalSpeed = 0;
    RawImage mRawImage;
    RectTransform mRectTran;
    public bool NeedSelfAdaption = false;
    /// <summary>
    /// 动态偏移从下往上，从左到右   上下要让uv小于原区域值
    /// </summary>
    public bool NeedMoveUV = true;
    float width;
    float heigth;
    void Start ()
    {
        mRawImage =  base.gameObject.GetComponent<RawImage>();
        mRectTran = base.gameObject.GetComponent<RectTransform>();
        if (NeedSelfAdaption)
        { 
            width = mRectTran.sizeDelta.x / mRawImage.texture.width;
            heigth = mRectTran.sizeDelta.y / mRawImage.texture.height;
        }
        else
        {
            width = mRectTran.rect.width / 8;
            heigth = 1;
        }
        mRawImage.uvRect = new Rect(mRawImage.uvRect.x, mRawImage.uvRect.y, width, heigth);
    }
	void Update () 
    {
        if (NeedSelfAdaption)
        {
            width = mRectTran.rect.width / mRawImage.texture.width;
            heigth = mRectTran.rect.height / mRawImage.texture.height;
        }
        else
        {
            width = mRectTran.sizeDelta.x / 10;
            heigth = 1;
        }
        // Both speeds are uv units per second and are subtracted: VerticalSpeed 5 at 60 fps moves
        // x by about 0.083 each frame.
        if (NeedMoveUV) { mRawImage.uvRect = new Rect(mRawImage.uvRect.x - Time.deltaTime * VerticalSpeed, mRawImage.uvRect.y - Time.deltaTime * HorizontalSpeed, width, heigth); }
    }
}
