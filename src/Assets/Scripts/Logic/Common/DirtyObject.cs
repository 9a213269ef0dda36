/*
 * Calls the overridable OnDoRefresh in Update only on frames when the dirty flag is set, then
 * clears it; the flag starts true, so the first frame always refreshes.
 */
using UnityEngine;

public class DirtyObject : MonoBehaviour
{
	protected bool	mIsDirty = true ;
	
	public bool		IsDirty
	{
		set
		{
			mIsDirty = value ;
		}
		get
		{
			return mIsDirty ;
		}
	}
	
	public void		Dirty()
	{
		IsDirty = true ;
	}
	
	protected virtual void		OnDoRefresh()
	{
	}
	
	protected virtual void		SuperUpdate()
	{
		if( mIsDirty )
		{
			OnDoRefresh() ;
			// Clearing after the refresh means a Dirty() call made inside OnDoRefresh is lost.
			mIsDirty = false ;
		}
	}

	private void		Update()
	{
		SuperUpdate() ;
	}
}
