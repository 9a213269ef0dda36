/*
 * Orbits the camera around a point fixed in Target's local space: Height above it and Distance
 * away horizontally, at the yaw Angle. Update reads touches first: a one-finger drag changes
 * Height and Angle, and a two-finger pinch changes Distance. A gesture that starts on a UI
 * collider or an obstacle layer is ignored until every finger lifts. FixAngle then turns Angle so
 * the camera ray misses BoundaryLayer. LateUpdate clamps Height and Distance, pulls the camera in
 * to the nearest wall hit, and smooths both position and look-at point. Start needs an object
 * named "UI Root".
 */
using UnityEngine ;
using UnityEngine.EventSystems ;
using UnityEngine.UI ;
[RequireComponent( typeof( Camera ) )]
public class AutoFollowingCamera : MonoBehaviour
{
	public GameObject	Target ;
	public Vector3		TargetOffset	= Vector3.zero ;
	public float		Height			= 8 ;
	public float		MaxHeight		= 10 ;
	public float		Distance		= 12 ;
	public float		MaxDistance		= 12 ;
	public float		MinHeight ;
	public float		MinDistance ;
	public float		HeightSlideSpeed	= 0.01f ;
	public float		AngleSlideLimit		= 90f ;
	public float		AngleSlideSpeed		= 0.125f ;
	public float		DistanceSlideSpeed	= 2 ;
	public bool			OpenSmooth		= true ;
	public float		SmoothFactor		= 1f ;
	/// <summary>
	/// -1 sets every layer bit, so by default all colliders count as boundaries.
	/// </summary>
	public LayerMask	BoundaryLayer		= -1 ;
	/// <summary>
	/// 0 means no layer blocks touches until this is set.
	/// </summary>
	public LayerMask	TouchEventObstacleLayer = 0 ;
	/// <summary>
	/// Yaw in degrees about world Y; at 0 the camera sits on the target's +X side.
	/// </summary>
	public float		Angle ;
	public bool			CanControl		= true ;
	public bool			CameraCanMove	= true ;
	public bool			FixCameraAngle	= true ;
	
	/// <summary>
	/// Stays true from a blocked touch until all fingers are up.
	/// </summary>
	protected bool		mIsObstacleTouched = false ;
	protected float		mSimulateDis ;
	protected Vector3	mLastMousePosition = Vector3.zero ;
	protected Vector2	mLastScreenPos = Vector2.zero ;
	/// <summary>
	/// Distance between the two fingers, measured in screen fractions.
	/// </summary>
	protected float		m2PointDistance ;
	/// <summary>
	/// Smoothed look-at point that lags behind the real target point.
	/// </summary>
	protected Vector3	mLastTargetPos = Vector3.zero ;
	protected UIRoot	mUIRoot ;
	
	/// <summary>
	/// Set by a drag and cleared at the end of each Update, so only drag frames use the directional
	/// FixAngle.
	/// </summary>
	protected bool		mSingleMoved = false ;
	protected float		mSingleMoveX ;
	// Use this for initialization
	void				Start()
	{
		// GameObject.Find returns null when nothing has that name, so Start throws in that case.
		mUIRoot = GameObject.Find( "UI Root" ).GetComponent<UIRoot>() ;
		Reach() ;
	}

	public void			Reach()
	{
		if( !Target )
			return ;
		Vector3 targetPos = Target.transform.localToWorldMatrix.MultiplyPoint( TargetOffset ) ;
		if( CameraCanMove )
		{
			// Example: Height 8, Distance 12, Angle 0 puts the camera at target + (12, 8, 0);
			// Angle 90 gives target + (0, 8, -12).
			Vector3 pos = targetPos + new Vector3( 0, Height, 0 ) ;
			// 水平方向偏移
			pos += Quaternion.Euler( 0, Angle, 0 ) * new Vector3( Distance, 0, 0 ) ;
			// 设置摄像头位置
			transform.position = pos ;
			// 朝着目标点观察
			transform.LookAt( targetPos, Vector3.up ) ;
		}
		else
		{
			// 朝着目标点观察
			transform.LookAt( targetPos, Vector3.up ) ;
		}
		// Reach snaps without smoothing; setting mLastTargetPos here keeps the next LateUpdate
		// from lerping back from an old point.
		mLastTargetPos = targetPos ;
	}
	
	public void			ResetLastTargetPos()
	{
		// Puts the look-at point one unit ahead of the camera, so the smoothing starts from the
		// current view instead of jumping.
		mLastTargetPos = transform.position + transform.forward ;
	}
	
	/// <summary>
	/// 用当前摄像机的角度求Target到相机的阻挡距离
	/// </summary>
	/// <returns>距离</returns>
	public float		CalcDistanceTargetToBoundary()
	{
		return CalcDistanceTargetToBoundary( Angle ) ;
	}
	
	/// <summary>
	/// 用当前摄像机的角度求Target到相机的阻挡距离
	/// </summary>
	/// <returns>距离</returns>
	public float		CalcDistanceTargetToBoundary( float cameraAngle )
	{
		RaycastHit[] hitinfos ;
		float toBoundaryDis = float.MaxValue ;
		Vector3 targetPos = Target.transform.localToWorldMatrix.MultiplyPoint( TargetOffset ) ;
		Vector3 dir = Quaternion.Euler( 0, cameraAngle, 0 ) * new Vector3( 1, 0, 0 ) ;
		// RaycastAll returns hits in no set order, hence the scan for the minimum.
		hitinfos = Physics.RaycastAll( targetPos, dir.normalized, float.MaxValue, BoundaryLayer.value ) ;
		if( hitinfos != null && hitinfos.Length > 0 )
		{
			for( int i = 0, length = hitinfos.Length ; i < length ; i ++ )
			{
				if( hitinfos[i].distance < toBoundaryDis )
					toBoundaryDis = hitinfos[i].distance ;
			}
		}
		return toBoundaryDis ;
	}
	
	/// <summary>
	/// Lateupdate for camera
	/// </summary>
	void				LateUpdate()
	{
		if( !Target )
			return ;
		Vector3 targetPos = Target.transform.localToWorldMatrix.MultiplyPoint( TargetOffset ) ;
		if( CameraCanMove )
		{
			// Clamped here because the touch handlers change Height and Distance without bounds.
			Height = Mathf.Clamp( Height, MinHeight, MaxHeight ) ;
			Distance = Mathf.Clamp( Distance, MinDistance, MaxDistance ) ;
			Vector3 pos = targetPos + new Vector3( 0, Height, 0 ) ;
			// 水平方向偏移
			pos += Quaternion.Euler( 0, Angle, 0 ) * new Vector3( Distance, 0, 0 ) ;
			// 射线选择摄像机和角色之间是否有阻挡 阻挡则推近摄像机
			RaycastHit[] hitinfos ;
			float toBoundaryDis = float.MaxValue ;
			Vector3 targetDir = pos - targetPos ;
			// The ray runs from the target point to the wanted camera spot and is limited to that
			// length, so only walls in between count.
			hitinfos = Physics.RaycastAll( targetPos, targetDir.normalized, targetDir.magnitude, BoundaryLayer.value ) ;
			if( hitinfos != null && hitinfos.Length > 0 )
			{
				for( int i = 0, length = hitinfos.Length ; i < length ; i ++ )
				{
					if( hitinfos[i].distance < toBoundaryDis )
					{
						toBoundaryDis = hitinfos[i].distance ;
						// The nearest hit point replaces the camera spot. Example: a wall 5 units
						// along a 14-unit ray puts the camera on that wall's surface.
						pos = hitinfos[i].point ;
					}
				}
			}
			// 设置摄像头位置
			transform.position = OpenSmooth ? Vector3.Lerp( transform.position, pos, Time.deltaTime * SmoothFactor ) : pos ;
			// 朝着目标点观察
			mLastTargetPos = OpenSmooth ? Vector3.Lerp( mLastTargetPos, targetPos, Time.deltaTime * SmoothFactor ) : targetPos ;
			transform.LookAt( mLastTargetPos, Vector3.up ) ;
		}
		else
		{
			// 朝着目标点观察
			mLastTargetPos = OpenSmooth ? Vector3.Lerp( mLastTargetPos, targetPos, Time.deltaTime * SmoothFactor ) : targetPos ;
			transform.LookAt( mLastTargetPos, Vector3.up ) ;
		}
	}

	void				Update()
	{
		// 处理触摸事件
		ProcessTouch() ;	
		// 摄像机角度自适应
		if( FixCameraAngle && Target && CanControl && CameraCanMove )
		{
			// Runs after ProcessTouch, so this frame's drag is corrected in the same frame.
			Angle = mSingleMoved ? FixAngle( Angle, mSingleMoveX ) : FixAngle( Angle ) ;
		}
		mSingleMoved = false ;
	}
	
	protected void		ProcessTouch()
	{
		// 禁止操作的时候 不处理触摸
		if( !CanControl || !CameraCanMove )
		{
			// Marking the touch blocked while control is off means a touch still held when control
			// returns is ignored until it lifts.
			mIsObstacleTouched = true ;
			return ;
		}
		if( mIsObstacleTouched )
		{
			// 正在touch中 但是之前touch事件被挡住了
			if( Input.touchCount != 0 )
			{
				for( int i = 0 ; i < Input.touchCount ; i ++ )
				{
					// Any finger still down keeps the block, so no gesture half-starts.
					if( Input.touches[i].phase != TouchPhase.Ended && Input.touches[i].phase != TouchPhase.Canceled )
						return ;
				}
			}
			// 放过屏蔽操作
			mIsObstacleTouched = false ;
		}
		else
		{
			// 是否发生touch事件
			Vector3 touchPos = Vector3.zero ;
			bool hasTouch = false ;
			// Only the first touch's Began phase triggers the UI and obstacle check.
			if( Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began )
			{
				hasTouch = true ;
				touchPos = Input.touches[0].position ;
			}
			// 处理touch事件
			if( hasTouch )
			{
				// 先从UIlayer检查touch射线
				Ray ray = UICamera.mainCamera.ScreenPointToRay( touchPos ) ;
				// Any collider hit by the UI camera's ray counts as UI.
				mIsObstacleTouched = Physics.Raycast( ray ) ;
				// 如果UIlayer没有检查到 检测Touch事件的Obstacle
				if( !mIsObstacleTouched )
				{
					ray = GetComponent<Camera>().ScreenPointToRay( touchPos ) ;
					RaycastHit hitInfo ;
					if( Physics.Raycast( ray, out hitInfo ) )
						mIsObstacleTouched = ( 1 << hitInfo.transform.gameObject.layer & TouchEventObstacleLayer.value ) > 0 ;
				}
			}
		}
		if( mIsObstacleTouched )
			return ;
		if( Input.touchCount == 2 )
		{
			Touch touch0 = Input.touches[0] ;
			Touch touch1 = Input.touches[1] ;
			bool hasEnd0 = touch0.phase == TouchPhase.Ended || touch0.phase == TouchPhase.Canceled ;
			bool hasEnd1 = touch1.phase == TouchPhase.Ended || touch1.phase == TouchPhase.Canceled ;
			if( hasEnd0 || hasEnd1 )
			{
				// 双指响应
				OnDoubleTouchEnd( hasEnd0 ? touch1.position : touch0.position,
					0 ) ;
			}
			else
			{
				if( touch0.phase == TouchPhase.Began || touch1.phase == TouchPhase.Began )
				{
					// 双指响应 按下
					Vector2 size = new Vector2( touch0.position.x / Screen.width,
						touch0.position.y / Screen.height ) ;
					Vector2 size1 = new Vector2( touch1.position.x / Screen.width,
						touch1.position.y / Screen.height ) ;
					OnDoubleTouchBegin( ( touch0.position + touch1.position ) / 2, ( size - size1 ).magnitude ) ;
				}
				else if( touch0.phase == TouchPhase.Moved || touch1.phase == TouchPhase.Moved )
				{
					// 双指响应 移动
					Vector2 size = new Vector2( touch0.position.x / Screen.width,
						touch0.position.y / Screen.height ) ;
					Vector2 size1 = new Vector2( touch1.position.x / Screen.width,
						touch1.position.y / Screen.height ) ;
					OnDoubleMoving( ( size - size1 ).magnitude ) ;
				}
			}
		}
		else if( Input.touchCount == 1 )
		{
			Touch touch = Input.touches[0] ;
			
			if( touch.phase == TouchPhase.Moved )
			{
				// 单指响应 移动
				OnSingleMoving( touch.position ) ;
			}
			else if( touch.phase == TouchPhase.Began )
			{
				// 单指响应 按下
				OnSingleTouchBegin( touch.position ) ;
			}
			else if( touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled )
			{
				// 单指响应 离开
				OnSingleTouchEnd( touch.position ) ;
			}
		}
	}
	
	/// <summary>
	/// 防止camera穿模
	/// </summary>
	/// <returns>修正之后的角度</returns>
	/// <param name="angle">角度</param>
	/// <param name="moveX">滑动幅度</param>
	/// <param name="threshold">每次修正的步长</param>
	protected float		FixAngle( float angle, float moveX, int threshold = 2 )
	{
		angle -= moveX ;
		Vector3 pos, targetPos, begin, dir ;
		targetPos = Target.transform.localToWorldMatrix.MultiplyPoint( TargetOffset ) ;
		begin = targetPos + new Vector3( 0, Height, 0 ) ;
		pos = begin + Quaternion.Euler( 0, angle, 0 ) * new Vector3( Distance, 0, 0 ) ;
		dir = ( pos - targetPos ).normalized ;
		if( Physics.Raycast( targetPos, dir, Distance, BoundaryLayer.value ) )
		{
			angle = FixAngle( angle, threshold ) ;
		}
		else
		{
			float change = moveX > 0 ? threshold : -threshold ;
			float changeAll = 0 ;
			// The 360-step cap bounds the loop.
			for( int i = 0 ; i < 360 ; i ++ )
			{
				changeAll += change ;
				if ( Mathf.Abs( changeAll ) > Mathf.Abs( moveX ) )
				{
					pos = begin + Quaternion.Euler( 0, angle + moveX, 0 ) * new Vector3( Distance, 0, 0 ) ;
					if( Physics.Raycast( targetPos, ( pos - targetPos ).normalized, Distance, BoundaryLayer.value ) )
						angle += changeAll - change ;
					else
						angle += moveX ;
					break ;
				}
				else
				{
					pos = begin + Quaternion.Euler( 0, angle + changeAll, 0 ) * new Vector3( Distance, 0, 0 ) ;
					if( Physics.Raycast( targetPos, ( pos - targetPos ).normalized, Distance, BoundaryLayer.value ) )
					{
						angle += changeAll - change ;
						break ;
					}
				}
			}
		}
		return angle ;
	}
	
	/// <summary>
	/// 防止camera穿模
	/// </summary>
	/// <returns>修正之后的角度</returns>
	/// <param name="angle">角度</param>
	/// <param name="threshold">每次修正的步长</param>
	protected float		FixAngle( float angle, int threshold = 2 )
	{
		Vector3 pos, targetPos, begin, dir ;
		targetPos = Target.transform.localToWorldMatrix.MultiplyPoint( TargetOffset ) ;
		begin = targetPos + new Vector3( 0, Height, 0 ) ;
		pos = begin + Quaternion.Euler( 0, angle, 0 ) * new Vector3( Distance, 0, 0 ) ;
		dir = ( pos - targetPos ).normalized ;
		RaycastHit hit ;
		if( Physics.Raycast( targetPos, dir, out hit, Distance, BoundaryLayer.value ) )
		{
			// 穿模了 平滑修正
			// 靠近墙壁侧就往另一边转
			float sign = WJUtils.CalcIncludedAngle( -dir, hit.normal ) > 0 ? threshold : -threshold ;
			float changeAll = angle ;
			for( int i = 0 ; i < 360 ; i ++ )
			{
				changeAll += sign ;
				pos = begin + Quaternion.Euler( 0, changeAll, 0 ) * new Vector3( Distance, 0, 0 ) ;
				if( !Physics.Raycast( targetPos, ( pos - targetPos ).normalized, Distance, BoundaryLayer.value ) )
				{
					angle = changeAll ;
					break ;
				}
			}
		}
		return angle ;
	}
	
	protected void		OnSingleTouchBegin( Vector2 posInScreen )
	{
		mLastScreenPos = posInScreen ;
	}
	
	protected void		OnSingleMoving( Vector2 posInScreen )
	{
		// The pixel delta is scaled by the UIRoot's pixelSizeAdjustment. Example with adjustment
		// 1: a 100 px rightward drag adds 100 × 0.125 = 12.5° to Angle. A 100 px upward drag
		// lowers Height by 1.
		Vector2 deltaPos = ( posInScreen - mLastScreenPos ) * mUIRoot.pixelSizeAdjustment ;
		deltaPos.y *= HeightSlideSpeed ;
		// The clamp applies before the speed factor, so with the defaults one frame can turn the
		// camera at most 90 × 0.125 = 11.25°.
		deltaPos.x = Mathf.Clamp( deltaPos.x, -AngleSlideLimit, AngleSlideLimit ) ;
		deltaPos.x *= AngleSlideSpeed ;
		Height -= deltaPos.y ;
		Angle += deltaPos.x ;
		mLastScreenPos = posInScreen ;
		mSingleMoved = true ;
		mSingleMoveX = deltaPos.x ;
	}
	
	protected void		OnSingleTouchEnd( Vector2 posInScreen )
	{
	}
	
	protected void		OnDoubleTouchBegin( Vector2 focusInScreen, float d )
	{
		m2PointDistance = d ;
	}
	
	protected void		OnDoubleMoving( float d )
	{
		// Spreading the fingers raises d and shortens Distance. Example: d going from 0.3 to 0.4
		// at speed 2 cuts Distance by 0.2.
		Distance -= ( d - m2PointDistance ) * DistanceSlideSpeed ;
		m2PointDistance = d ;
	}
	
	protected void		OnDoubleTouchEnd( Vector2 focusInScreen, float d )
	{
		mLastScreenPos = focusInScreen ;
	}
	
}
