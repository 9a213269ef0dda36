/*
 * Animated score label that counts mValue up toward ResultValue by one every TickTime seconds.
 * Each step replays the "scorejump" animation and restarts the "scoreLight" particles. When the
 * two values match, AddEndCallback is invoked once.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 分数跳动标签
/// </summary>
public class ScoreJumpy : MonoBehaviour
{
    public int ResultValue;
    protected int mValue;
    protected float mTickDelta = 0f;
    protected Text mValueLab;
    protected Animator LabelAnimator;
    protected ParticleSystem mParticleSystem;
    public float TickTime = 0.15f;
    public float JumpyFactor = 0.2f;
    public string PrefixStr = string.Empty;
    public string SuffixStr = string.Empty;
    public ED_Void AddEndCallback;

    void Start()
    {
        LabelAnimator = GetComponent<Animator>();
        mParticleSystem = WJUtils.FindComponent<ParticleSystem>(gameObject, "scoreLight");
        mValueLab = GetComponent<Text>();
        // Update writes the text only when it steps, so an already-finished count is shown here.
        if (ResultValue == mValue)
        {
            mValueLab.text = PrefixStr + mValue.ToString() + SuffixStr;
        }
    }

    void Update()
    {
        mTickDelta += Time.deltaTime;
        // At the default 0.15 s, a count from 0 to 10 takes about 1.5 s whatever the frame rate.
        if (mTickDelta > TickTime)
        {
            mTickDelta = 0f;
            if (ResultValue != mValue)
            {
                mValue++;
                LabelAnimator.Play("scorejump");
                mParticleSystem.Clear();
                mParticleSystem.Play();
                mValueLab.text = PrefixStr + mValue.ToString() + SuffixStr;
            }
            else
            {
                if (AddEndCallback != null)
                {
                    AddEndCallback();
                    // Clearing the callback makes it fire once; a callback assigned later fires on
                    // the next tick once the values match.
                    AddEndCallback = null;
                }
            }
        }
    }

    /// <summary>
    /// 设置当前值
    /// </summary>
    /// <param name="v"></param>
    public void SetCurValue(int v)
    {
        // Sets the starting point without animation; the label then climbs from v toward
        // ResultValue.
        mValue = v;
        mValueLab.text = PrefixStr + mValue.ToString() + SuffixStr;
    }
}
