/*
 * Animates a UI panel with DOTween. It can slide in from one canvas width to the right, slide out
 * to the left and destroy itself, or fade its CanvasGroup alpha. Raycasts are blocked while a
 * transition runs. Every tween uses mCanvasGroup as its id, so starting a transition kills
 * whichever one is running. Awake makes sure a CanvasGroup exists before any call. Subclasses
 * extend setup through SuperOnAwake and SuperOnStart.
 */
using System.Diagnostics;
using DG.Tweening;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class EffectWidget : MonoBehaviour
{
	private RectTransform mCanvasRect;
	private CanvasGroup mCanvasGroup;

	private void Awake()
	{
		SuperOnAwake();
	}

	private void Start()
	{
		SuperOnStart();
	}

	protected virtual void SuperOnAwake()
	{
		// Needs an object named "Canvas", whose width sets the slide distance.
		mCanvasRect = GameObject.Find("Canvas").GetComponent<RectTransform>();
		mCanvasGroup = gameObject.GetComponent<CanvasGroup>();
		if (mCanvasGroup == null)
		{
			mCanvasGroup = gameObject.AddComponent<CanvasGroup>();
		}
	}

	protected virtual void SuperOnStart()
	{

	}

	public void PlaceToSide()
	{
		// Places the panel one full canvas width to the right of its parent's origin.
		gameObject.transform.localPosition = new Vector2( mCanvasRect.sizeDelta.x, 0 );
	}

	public void SetBlocksRaycasts( bool isOpen )
	{
		mCanvasGroup.blocksRaycasts = isOpen;
	}

	/// <summary>
	/// T lets the callback receive the panel as its subclass; if T is not the panel's actual type,
	/// the (T)this cast throws.
	/// </summary>
	public void MoveIn<T>( float duration = 0.3f, Ease ease = Ease.InOutSine, ED_1Param<T> callback = null, float delay = 0f ) where T : EffectWidget
	{
		PlaceToSide();
		SetBlocksRaycasts( false );
		// Kills any tween keyed to mCanvasGroup, so a fade or slide still running cannot fight
		// this one.
		DOTween.Kill( mCanvasGroup );
		gameObject.transform.DOLocalMove( new Vector2( 0, 0 ), duration )
			.SetEase( ease )
			.OnComplete( () =>
			{
				SetBlocksRaycasts( true );
				if ( callback != null )
				{
					callback.Invoke ( (T)this ) ;
				}
			})
			.SetId( mCanvasGroup ).SetDelay( delay );
	}

	public void MoveOutAndDestroy(float duration = 0.3f, Ease ease = Ease.InOutSine, ED_Void callback = null, float delay = 0f)
	{
		SetBlocksRaycasts(false);
		DOTween.Kill(mCanvasGroup);
		gameObject.transform.DOLocalMove(new Vector2(-mCanvasRect.sizeDelta.x, gameObject.transform.localPosition.y), duration)
			.SetEase(ease)
			.OnComplete(() =>
			{
				if(callback != null)
				{
					callback.Invoke();
				}
				// The callback runs before the object is destroyed.
				Destroy(gameObject);
			})
			.SetId(mCanvasGroup).SetDelay(delay);
	}

	public void FadeIn( float duration = 0.3f, Ease ease = Ease.InOutSine, float delay = 0f)
	{
		// Unlike the generic overload, this one never changes blocksRaycasts.
		mCanvasGroup.alpha = 0;
		DOTween.Kill( mCanvasGroup );
		DOTween.To(() => mCanvasGroup.alpha, a => mCanvasGroup.alpha = a, 1f, duration)
			.SetEase(ease)
			.SetId( mCanvasGroup ).SetDelay(delay);
	}

	public void FadeIn<T>( float duration = 0.3f, Ease ease = Ease.InOutSine, ED_1Param<T> callback = null, float delay = 0f) where T : EffectWidget
	{
		SetBlocksRaycasts( false );
		mCanvasGroup.alpha = 0;
		DOTween.Kill( mCanvasGroup );
		DOTween.To(() => mCanvasGroup.alpha, a => mCanvasGroup.alpha = a, 1f, duration)
			.SetEase( ease )
			.SetId( mCanvasGroup )
			.OnComplete( () =>
			{
				SetBlocksRaycasts( true );
				mCanvasGroup.blocksRaycasts = true;
				if ( callback != null )
				{
					callback.Invoke( (T)this );
				}
			}).SetDelay(delay);
	}

	/// <summary>
	/// Leaves the object alive and transparent with raycasts off.
	/// </summary>
	public void FadeOut(float duration = 0.3f, Ease ease = Ease.InOutSine, ED_Void callback = null)
	{
		SetBlocksRaycasts(false);
		DOTween.Kill(mCanvasGroup);
		DOTween.To(() => mCanvasGroup.alpha, a => mCanvasGroup.alpha = a, 0f, duration)
			.SetEase(ease)
			.SetId(mCanvasGroup)
			.OnComplete(() =>
			{
				SetBlocksRaycasts(false);
				if (callback != null)
				{
					callback.Invoke();
				}
			});
	}

	public void FadeOutAndDestroy(float duration = 0.3f, Ease ease = Ease.InOutSine, ED_Void callback = null)
	{
		FadeOut(duration, ease, ()=>
		{
			if (callback != null)
			{
				callback();
			}
			// Unity's null check skips Destroy if the object was already destroyed during the
			// fade, for example by the callback.
			if (gameObject)
			{
				Destroy(gameObject);
			}
		});
	}
}
