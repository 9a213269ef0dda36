/*
 * At start, adds a click handler to whichever NGUI UIButton or Unity UI Button sits on this
 * object; each click then plays the common button sound if NeedSoundEffect is set.
 */
using UnityEngine;

public class ButtonEffect : MonoBehaviour
{
	public	bool	NeedSoundEffect = true ;
	public	bool	NeedAnimation	= true ;

	// Use this for initialization
	private void	Start()
	{
		UIButton uibutton = gameObject.GetComponent<UIButton>() ;
		if( uibutton != null )
		{
			// The NGUI delegate finds its method by the name string, so renaming OnButtonEffect
			// would silently stop it.
			uibutton.onClick.Add( new EventDelegate( this, "OnButtonEffect" ) ) ;
		}
		UnityEngine.UI.Button button = gameObject.GetComponent<UnityEngine.UI.Button>() ;
		if( button != null )
			button.onClick.AddListener( OnButtonEffect ) ;
	}

	void			OnButtonEffect()
	{
		if( NeedSoundEffect )
			Common.PlaySoundEffect( "Common:button" ) ;
	}
}
