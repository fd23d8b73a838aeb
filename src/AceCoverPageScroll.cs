/*
 * Arranges the children of this transform as a carousel on a tilted ring, scrolled by drag, by
 * CurUp and CurDown, or automatically. Init caches each child and sizes a window of 2*m_iShowCnt-1
 * slots, which ChangeDraw fills around the current index. Each Update places the slots at fixed
 * angle steps offset by m_fLocationAngle and scales and orders them. It then folds that angle back
 * within one step by changing m_iNowCur, and eases it to rest once released. The four events
 * report the current child.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Per-child cache; the widget list and the list of their original depths match by index, so depth
/// offsets are added to the starting depth and do not pile up.
/// </summary>
public class tUnitObject
{
	public GameObject			_go;
	public Transform			_trn;
	public UITexture			_tex;
	public UIPanel				_pnl;

	public List< UIWidget > 	_listChildWidget = new List< UIWidget >();
	public List< int >	 		_listChildWidgetInitialDepth = new List< int >();
}

public class AceCoverPageScroll : MonoBehaviour {

	public delegate void OnChangeFun(GameObject obj, int iNowCur );

	public event OnChangeFun OnChange;
	public event OnChangeFun OnDragFun;
	public event OnChangeFun OnUpFun;
	public event OnChangeFun OnStopFun;


	tUnitObject[]  	m_Units;
	int 			m_iChildCnt;
	int				m_iNowCur;
	int				m_iMaxCur;

	/// <summary>
	/// Degrees the centre slot sits off the front; a negative angle leads toward higher indices,
	/// and Update keeps it within one step of zero.
	/// </summary>
	float			m_fLocationAngle;
	/// <summary>
	/// Drag angle summed since the last change of drag direction; it decides whether a short
	/// release still moves on to the neighbour.
	/// </summary>
	float			m_fAngleAtPress;
	float			m_fLowZ;
	/// <summary>
	/// Drag angle from OnDrag or CurUp/CurDown, added to m_fLocationAngle once in the next Update
	/// and then cleared.
	/// </summary>
	float			m_fLocationMove;

	public float	m_fAngleX;
	public float	m_fAngleZ;

	public int		m_iShowCnt		= 3;
	public int 		m_iDefaultCur;

	public float	m_fLen			= 1f;
	public float	m_fMoveX;
	public float	m_fMoveY;
	public float	m_fMaxSize 		= 1f;
	public float	m_fMinSize 		= 0.5f;

	public float	m_fScrollSpeed 	= 0.2f;
	public float	m_fAngleToMove 	= 10f;
	public float	m_fAutoScrollSpeed = 50f;

	public bool		m_bLoop;
	public bool		m_bAlwaysMove	= true;
	public bool		m_bAutoScroll;

	float			m_fAngleOne		= 10f;

	public float	m_fMinAlpha		= 1f;

	public int		m_iMinPanelDepth = 3;

	public bool		m_bUsePanel;

	bool			m_bStop			= true;
	int				m_iNeedMinCnt 	= 5;
	tUnitObject[]  	m_DrawUnits;

	bool			m_bPress;
	bool			m_bStartMove	;
	bool			m_bPlus;
	/// <summary>
	/// Set on release when m_bAlwaysMove is on; Update then always eases to the full step of the
	/// angle's sign, so even a short drag changes the item.
	/// </summary>
	bool			m_bAlwaysMoveCheck;

	Vector3			outVec				= new Vector3( 0, 0, 999999.9f );

	void Awake () {
	}
	
	void Start () {
	}

	/// <summary>
	/// Update does nothing until this runs, because m_DrawUnits is null until then.
	/// </summary>
	public void Init() {

		Transform trn		= transform;
		int iChildCnt		= trn.childCount;
		m_iChildCnt			= iChildCnt;
		m_iMaxCur			= iChildCnt-1;

		m_Units				= new tUnitObject[ iChildCnt ];

		for ( int i = 0; i < iChildCnt; ++i ) {

			Transform  t	= trn.GetChild(i);
			UITexture tex	= t.gameObject.GetComponent< UITexture >();
			t.position		= outVec;

			m_Units[i]		 	= new tUnitObject();
			m_Units[i]._go	 	= t.gameObject;
			m_Units[i]._trn		= t;
			m_Units[i]._tex		= tex;

			UIWidget[] widgets	= m_Units[i]._go.GetComponentsInChildren<UIWidget>();
			foreach ( UIWidget wid in widgets ) {

				m_Units[i]._listChildWidget.Add( wid );
				m_Units[i]._listChildWidgetInitialDepth.Add( wid.depth );
			}
			
			if ( m_bUsePanel ) {
				m_Units[i]._pnl = t.gameObject.GetComponent< UIPanel >();
			}
		}

		if ( m_iDefaultCur > m_iMaxCur) {
			m_iDefaultCur 		= m_iMaxCur;
		}

		if ( m_iDefaultCur < 0 ) {
			m_iDefaultCur		= 0;
		}

		m_iNowCur = m_iDefaultCur;

		if ( m_iShowCnt < 3 ) {
			m_iShowCnt			= 3;
		}

		// Forces an odd count so there is a centre slot: 4 becomes 5, 6 becomes 7.
		m_iShowCnt				= m_iShowCnt / 2 * 2 + 1;
		// The slots cover showCnt-1 neighbours on each side plus the centre: showCnt 3 gives 5
		// slots and steps of 360/5 = 72 degrees.
		m_iNeedMinCnt			= m_iShowCnt + m_iShowCnt - 1;

		m_fAngleOne				= 360f / m_iNeedMinCnt;

		Vector3 	vecZ		= Vector3.forward;
		Vector3 	vecX		= new Vector3( 1, 0, 0 );

		Quaternion	qtnX		= Quaternion.AngleAxis( m_fAngleX, vecX );
		Quaternion	qtnZ		= Quaternion.AngleAxis( m_fAngleZ, vecZ );

		float fAngle			= m_fAngleOne;

		// m_fLowZ is the z of a slot one step from the front, where a slot gets m_fMinSize and
		// m_fMinAlpha; with no tilt and 72-degree steps it is cos 72, about 0.31.
		float 	fAngleY			= -fAngle * 1f;
		Quaternion	qtnY		= Quaternion.AngleAxis( m_fLocationAngle + fAngleY , Vector3.up);

		Quaternion	qtn			= qtnZ * qtnX * qtnY;
		Vector3		vecAfter		= qtn * vecZ;

		m_fLowZ 				= vecAfter.z;

		m_DrawUnits 			= new tUnitObject[ m_iNeedMinCnt ];
	
		ChangeDraw();
	}	


	void Update () {

		if ( m_iChildCnt < 1 ) {
			return;
		}

		if ( m_DrawUnits == null ) {
			return;
		}

		Vector3 	vecZ		= Vector3.forward;
		Vector3 	vecX		= new Vector3( 1, 0, 0 );

		Quaternion	qtnX		= Quaternion.AngleAxis( m_fAngleX, vecX );
		Quaternion	qtnZ		= Quaternion.AngleAxis( m_fAngleZ, vecZ );

		float 	fAngle			= m_fAngleOne;
		float 	fAngleH			= fAngle / 2;
		// Slot i sits at m_fLocationAngle + (i-(showCnt-1)) steps, so slot showCnt-1 holds the
		// current child: with 5 slots the angles are -144, -72, 0, 72 and 144.
		float 	fAngleY			= (-fAngle) * (m_iShowCnt-1);

		float	fSizeDiff		= m_fMaxSize - m_fMinSize;

		float 	fLowT			= 1f / ( 1f - m_fLowZ);

		float	fMaxZ			= -1f;
		int		iPanelCur		= -1;

		for ( int i = 0; i < m_iNeedMinCnt; ++i ) {

			tUnitObject uo = m_DrawUnits[i];

			if ( uo != null ) {

				Quaternion	qtnY		= Quaternion.AngleAxis( m_fLocationAngle + fAngleY , Vector3.up);

				Quaternion	qtn			= qtnZ * qtnX * qtnY;
				Vector3		vecAfter	= qtn * vecZ;

				float 		z			= vecAfter.z;

				if ( z >= 0 ) {

					Vector3	 vecP	 	= vecAfter * m_fLen;
					vecP.x 				+= m_fMoveX;
					vecP.y 				+= m_fMoveY;
					uo._trn.position	= vecP;

					// fzp is 1 at the front and 0 one step away; slots further back get a negative
					// fzp and are parked once their scale drops to zero.
					float fzp 			= ( z - m_fLowZ) * fLowT;
					float scale 		= m_fMinSize + fSizeDiff * fzp;

					if ( scale > 0 ) {
						
						if ( !m_bUsePanel ) {
							if ( uo._tex != null ) {
								Color col			= uo._tex.color;
								col.a				= m_fMinAlpha + (1f-m_fMinAlpha)*fzp;
								uo._tex.color		= col;

								// Nearer slots get higher depths so they draw on top, and the
								// child widgets keep their order, shifted by the same amount.
								uo._tex.depth		= (int)(z*1000 );

								
								int iCnt = 0;
								foreach ( UIWidget wid in uo._listChildWidget ) {
									
									wid.depth	= uo._listChildWidgetInitialDepth[iCnt] + (int)(z*1000) ;
									++iCnt;
								}
							}
						}
						else {
							// With panels, only the slot with the largest z is raised one above
							// m_iMinPanelDepth, after the loop.
							if ( fMaxZ < z ) {
								fMaxZ		= z;
								iPanelCur	= i;
							}
						}

						uo._trn.localScale	= new Vector3( scale, scale, 1f );
					}
					else {
						uo._trn.position	= outVec;
					}
				}
				else {
					uo._trn.position	 	= outVec;
				}
			}
			
			fAngleY 			+= fAngle;
		}

		if ( m_bUsePanel ) {
			if ( iPanelCur > -1 ) {

				for ( int i = 0; i < m_iNeedMinCnt; ++i ) {

					tUnitObject uo = m_DrawUnits[i];

					if ( uo != null ) {
						if( iPanelCur == i ) {
							uo._pnl.depth	= m_iMinPanelDepth+1;
						}
						else {
							uo._pnl.depth	= m_iMinPanelDepth;
						}
					}
				}
			}
		}

		if ( m_bAutoScroll ) {
			m_fLocationAngle	 	+= m_fAutoScrollSpeed * Time.deltaTime;
		}

		m_fLocationAngle += m_fLocationMove;
		m_fLocationMove	= 0;

		bool bMaxMove	= false;
		bool bMinMove	= false;

		// Without looping, the angle is held short of half a step beyond the first or last child,
		// so no missing child is pulled in.
		if ( !m_bLoop ) {
			if ( m_iNowCur < 1 ) {
				if ( m_fLocationAngle >= fAngleH  ) {
					m_fLocationAngle	= fAngleH-0.1f;
				}
				bMinMove	= true;
				
				m_bAlwaysMoveCheck		= false;
			}

			if ( m_iNowCur > m_iMaxCur-1 ) {
				if ( m_fLocationAngle <= -fAngleH  ) {
					m_fLocationAngle	= -(fAngleH-0.1f);
				}

				bMaxMove	= true;

				m_bAlwaysMoveCheck		= false;
			}
		}

		bool	bChangeCur	= false;

		// Each full step the angle passes moves the index by one and takes the angle back by one
		// step.
		while ( m_fLocationAngle < -fAngle ) {
			m_fLocationAngle	+= fAngle;
			bChangeCur			= true;
			++ m_iNowCur;
		}
		
		while ( m_fLocationAngle > fAngle ) {
			m_fLocationAngle	+= -fAngle;
			bChangeCur			= true;
			-- m_iNowCur;
		}

		// Snapping runs only while released and not auto-scrolling, and closes 30% of the
		// remaining distance each frame.
		if ( !m_bPress && !m_bAutoScroll ){ 
			
			float fLocAngleAbs		= Mathf.Abs( m_fLocationAngle );


			bool	 bUp 			= false;
			

			float	fAngleAtPress	= m_fAngleAtPress;
			float fAngleAtPressAbs	= Mathf.Abs( fAngleAtPress );

			// After a press or a CurUp/CurDown, a same-direction drag between m_fAngleToMove and
			// half a step eases on to the neighbour in the drag direction. It eases back to zero
			// instead if the angle is already on the other side or at the end child.
			if ( m_bStartMove ) {
				if ( !bMaxMove || !bMinMove ) {
					if ( fAngleAtPressAbs >= m_fAngleToMove  ) {
						if ( fAngleAtPressAbs <= fAngleH ) {
							if ( !m_bAlwaysMoveCheck ) {

								if ( fAngleAtPress > 0 ) {
									if ( bMinMove ) {
										m_fLocationAngle			+= (0-m_fLocationAngle)*0.3f;
									}
									else if ( m_fLocationAngle < 0 ) {
										m_fLocationAngle			+= (0-m_fLocationAngle)*0.3f;
									}
									else {
										m_fLocationAngle			+= ( fAngle-m_fLocationAngle )*0.3f;
									}
								}
								else if ( fAngleAtPress < 0  ) {
									if ( bMaxMove ) {
										m_fLocationAngle			+= (0-m_fLocationAngle)*0.3f;
									}
									else if ( m_fLocationAngle < 0 ) {
										m_fLocationAngle			+= (-fAngle-m_fLocationAngle)*0.3f;
									}
									else {
										m_fLocationAngle			+= (0-m_fLocationAngle)*0.3f;
									}
								}

								fLocAngleAbs						= Mathf.Abs( m_fLocationAngle );
								if ( fLocAngleAbs < 0.1f || ( fLocAngleAbs > fAngle-1f ) ) {
									m_bStartMove = false;
								}
								goto	MovePass;
							}
						}
					}
				}
			}

			m_bStartMove				= false;
			m_fAngleAtPress				= 0;

			// Default rest: under half a step eases back to zero, otherwise on to the full step of
			// the same sign. Below 0.1 degrees the angle snaps to zero and counts as settled.
			if ( !m_bAlwaysMoveCheck ) {

				fLocAngleAbs			= Mathf.Abs( m_fLocationAngle );
				
				if ( fLocAngleAbs < 0.1f ) {
					m_fLocationAngle 	= 0.0f;
					fLocAngleAbs		= 0.0f;
					bUp	 				= true;
				}

				float fLocAngleAbsDiff	= fLocAngleAbs - fAngleH;

				if ( fLocAngleAbsDiff < 0 ) {
					m_fLocationAngle	+= (0-m_fLocationAngle)*0.3f;
				}
				else {
					
					float fLocAngle		= fAngle;

					if ( m_fLocationAngle < 0 ) {
						fLocAngle		*= -1;
					}

					float fAngleDiff	= fLocAngle - m_fLocationAngle;
					m_fLocationAngle	+= fAngleDiff*0.3f;
				}
			}
			else { 
				float fLocAngle		= fAngle;

				if ( m_fLocationAngle < 0 ) {
					fLocAngle		*= -1;
				}

				float fAngleDiff	= fLocAngle - m_fLocationAngle;
				m_fLocationAngle	+= fAngleDiff*0.3f;
			}

			MovePass:

			if ( !bChangeCur ) {
				
				fLocAngleAbs		= Mathf.Abs( m_fLocationAngle );

				// Easing never lands exactly on a step, so within a degree of it the step is taken
				// here: at 72-degree steps, -71.5 raises m_iNowCur by one and resets the angle to
				// zero.
				if ( fLocAngleAbs <= fAngle && fLocAngleAbs > fAngle - 1f ) {

					m_bAlwaysMoveCheck		= false;
					bChangeCur				= true;

					if ( m_fLocationAngle < 0 ) {
						++ m_iNowCur;
					}
					else {
						-- m_iNowCur;	
					}

					m_fLocationAngle		= 0f;	
				}
			}

			// OnStopFun fires once per settle; a drag while pressed, or CurUp/CurDown, clears
			// m_bStop again.
			if ( bUp && !m_bStop ) {
				m_bStop					= true;

				if ( OnStopFun != null ) {
					OnStopFun( m_Units[m_iNowCur]._go, m_iNowCur );
				}

				Debug.Log( " fwd Cur " + FrontCur() + " " + m_iNowCur );
			}
		}

		if ( bChangeCur ) {

			if ( !m_bPress ) {
				m_fAngleAtPress			= 0;
			}

			// Without looping the index is clamped, and the window is refilled only when no clamp
			// was needed.
			if ( !m_bLoop ) {
				if ( m_iNowCur > m_iMaxCur ) {
					m_iNowCur			= m_iMaxCur;
				}
				else if ( m_iNowCur < 0 ) {
					m_iNowCur			= 0;
				}
				else {
					ChangeDraw();
				}
			}
			else {
				if ( m_iNowCur > m_iMaxCur ) {
					m_iNowCur 		-= m_iChildCnt;
				}
				else if ( m_iNowCur < 0 ) {
					m_iNowCur 		+= m_iChildCnt;
				}

				ChangeDraw();
			}
		}
	}

	void ChangeDraw() {
		if ( m_DrawUnits == null || m_iChildCnt < 1 ) {
			return;
		}

		int idx 		= 0;
		// The window runs from m_iNowCur-(showCnt-1) to m_iNowCur+showCnt-1, which is exactly
		// m_iNeedMinCnt entries; positions outside the children stay null and are not drawn.
		int start		= m_iNowCur - (m_iShowCnt-1);

		int max			= m_iNowCur + m_iShowCnt;

		if ( !m_bLoop ) {
			for ( int i = start; i < max; ++i ) {
				if ( i >= 0 && i < m_iChildCnt) {
					m_DrawUnits[ idx ]	= m_Units[i];
				}
				else {
					m_DrawUnits[ idx ]	= null;
				}

				++idx;
			}
		}
		else {

			// Indices wrap once by the child count: 3 children, current 0 and showCnt 3 give 1, 2,
			// 0, 1, 2, so one child can fill two slots.
			for ( int i = start; i < max; ++i ) {
				
				int unitIdx = i;
				if ( unitIdx < 0) {
					unitIdx += m_iChildCnt;
				}

				if ( unitIdx > m_iMaxCur) {
					unitIdx -= m_iChildCnt;
				}

				m_DrawUnits[ idx ]	= m_Units[unitIdx];

				++idx;
			}
		}

		if ( OnChange != null ) {
			OnChange( m_Units[m_iNowCur]._go, m_iNowCur );		
		}
	}



	/// <summary>
	/// Jumps straight to idx and reports it as stopped, leaving the current angle as it is.
	/// </summary>
	public void SetCenter( int idx ) {
		m_iNowCur 	= m_iDefaultCur = idx;

		ChangeDraw();

		if ( OnStopFun != null ) {
			OnStopFun( m_Units[m_iNowCur]._go, m_iNowCur );
		}

	}

	public void SetOnChangeFun( OnChangeFun f ) { OnChange = f; }
	public void SetOnDragFun( OnChangeFun f ) { OnDragFun = f; }
	public void SetOnUpFun( OnChangeFun f ) { OnUpFun = f; }
	public void SetOnStopFun( OnChangeFun f ) { OnStopFun = f; }

	public int NowCur() {
		return m_iNowCur;
	}

	public Transform NowTrans() {
		return m_Units[m_iNowCur]._trn;
	}

	public Transform FwdTrans() {

		return m_Units[ FrontCur() ]._trn;
	}

	public List< Transform > GetChildList() { 
		List< Transform > ret = new List< Transform >();

		for ( int i = 0; i < m_Units.Length; ++i ) {
			Transform trn = m_Units[i]._trn;
			ret.Add( trn );
		}

		return ret;
	}

	/// <summary>
	/// Returns the child nearest the front, which differs from m_iNowCur beyond half a step: at
	/// 72-degree steps an angle of -40 gives m_iNowCur+1, wrapped into range.
	/// </summary>
	public int FrontCur() {

		

		float fLocationAngle		= m_fLocationAngle;

		float fAngleOne				= m_fAngleOne;
		float fAngleH				= fAngleOne / 2;

		int iFrontCur				= 0;

		if ( fLocationAngle < fAngleH && fLocationAngle > -fAngleH ) {
			iFrontCur 				= m_iNowCur;
		}
		else if ( fLocationAngle < 0 ) {
			iFrontCur				= m_iNowCur+1;
		}
		else {
			iFrontCur				= m_iNowCur-1;
		}

		if ( iFrontCur > m_iMaxCur ) {
			iFrontCur	-= m_iChildCnt;
		}
		else if (iFrontCur < 0 ) {
			iFrontCur	+= m_iChildCnt;
		}

		return iFrontCur;
	}

	void OnDrag ( Vector2 delta ) {
		
		// delta.x 30 at speed 0.2 gives 6 degrees; a change of direction restarts m_fAngleAtPress
		// from this frame's angle.
		float fAngle 		=  delta.x * m_fScrollSpeed;
		m_fLocationMove 	+= fAngle;
		
		bool	bPlus 		= true;

		if ( fAngle < 0 ) {
			bPlus 		= false;
		}

		if ( bPlus != m_bPlus) {
			m_bPlus 			= bPlus;
			m_fAngleAtPress	= fAngle;
		}
		else {
			m_fAngleAtPress	+= fAngle;
		}

		if ( m_bPress ) {
			m_bStop				= false;
			if ( OnDragFun != null ){
				OnDragFun( m_Units[m_iNowCur]._go, m_iNowCur );
			}
		}
	}

	void OnPress ( bool isDown ) {
		m_bPress	= isDown;
		if ( isDown ) {
			m_fAngleAtPress	= 0;
			m_bStartMove	= true;
		}
		else{ 
			if ( m_bAlwaysMove && m_fAngleAtPress != 0 ) {
				m_bAlwaysMoveCheck	= true;
			}

			if ( OnUpFun != null) {
				OnUpFun( m_Units[m_iNowCur]._go, m_iNowCur );
			}
		}
	}

	public void Press(	bool isDown ) {
		OnPress( isDown );
	}

	public void Drag ( Vector2 delta ) {
		OnDrag( delta );
	}

	/// <summary>
	/// Only works once the ring has settled. Pushing the angle half a step negative lets the
	/// default rest carry it on to the next index. At the last child a quarter step is used
	/// instead, which eases back to zero.
	/// </summary>
	public void CurUp() {
		if ( !m_bStop ) {
			return;
		}
	
		m_bStartMove		= true;
		m_bStop				= false;
			
		float fAngle		= m_fAngleOne;
		float fAngleH		= fAngle/2;

		if ( m_iNowCur >= m_iMaxCur ) {
			fAngleH			/= 2;
		}

		m_fLocationMove		= -fAngleH;
	}

	/// <summary>
	/// Mirror of CurUp toward lower indices, using a quarter step at the first child.
	/// </summary>
	public void CurDown() {
		if ( !m_bStop ) {
			return;
		}
		
		m_bStartMove		= true;
		m_bStop				= false;
		
		float fAngle		= m_fAngleOne;
		float fAngleH		= fAngle/2;

		if ( m_iNowCur <= 0 ) {
			fAngleH			/= 2;
		}

		m_fLocationMove		= fAngleH;

	}
}
