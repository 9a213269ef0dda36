/*
 * Each frame turns this object to face the same way as the main camera; it does nothing while no
 * main camera exists.
 */
using UnityEngine;

public class BillBoard : MonoBehaviour
{
	private void		Update()
	{
		OnUpdate() ;
	}
	
	protected virtual void		OnUpdate()
	{
		if( !Camera.main ) return ;
		Vector3 posLookAt = transform.position + Camera.main.transform.forward ;
		transform.LookAt( posLookAt ) ;
	}
	
	public void			UpdateImmediate()
	{
		OnUpdate() ;
	}
}
