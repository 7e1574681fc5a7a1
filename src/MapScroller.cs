/*
 * Scrolls a vertical map by mouse or single-touch drags, either by pages or freely. With
 * EnablePaging, a release after a drag of at least DragThreshold pixels moves one page up or down:
 * ScrollMaptoPosition sets m_targetPos, and Update moves toward it before reading input again.
 * Without paging, a release starts an auto-scroll that slows to a stop in the last drag direction.
 * PageIndexChanged reports each new page, and input is ignored while MenuController reports that
 * camera interaction is not possible.
 */
using UnityEngine;

public class MapScroller : TorriMexBehaviour
{

	private Transform thisTransform;

	public float DragThreshold = 2.0f;

	private Vector3 m_touchDownPos;
	private Vector3 m_prevPos;
	
	public float autoScrollSpeed = 5.0f;
	private Vector3 m_scrollDirection;
	private bool m_bEnableAutoScroll;
	private float maxScrollSpeed;
	private float scrollingSpeed = 20.0f;

	public bool EnablePaging = true;
	public int MaxPage = 12;
	/// <summary>
	/// Page n sits at m_startPosition.y - (n - 1) * pageSize, so page 3 is 57.4 units below the
	/// start.
	/// </summary>
	private float pageSize = 28.7f;
	/// <summary>
	/// 1-based and kept within 1..MaxPage.
	/// </summary>
	private int m_currentPage = 1;
	
    private MenuController m_menuController;
	private Vector3 m_targetPos;
	private float m_scrollToSpeed;
	
    public System.Action<int> PageIndexChanged;
	
	private float pagePosition = 0.0f;
	
	private Vector3 m_startPosition;
	
	protected override void Awake()
	{
		base.Awake();
		thisTransform = transform;
		m_targetPos = thisTransform.position;
	}
	
	protected override void Start()
    {
        base.Start();
		m_targetPos = thisTransform.position;
		m_startPosition = thisTransform.position;
		GameObject menuCon = GameObject.Find("MenuController");
		if (menuCon != null)
		{
			m_menuController = menuCon.GetComponent<MenuController>();
		}
	}

	public void SetMapInitialPosition(float posY)
	{
		thisTransform.position = new Vector3(thisTransform.position.x, -posY, thisTransform.position.z);
		m_targetPos = thisTransform.position;
	}

	public void ScrollMaptoPosition()
	{
		int page = m_currentPage;
		page--;
		float position = m_startPosition.y - (page * pageSize);
		m_targetPos = new Vector3(thisTransform.position.x,position,thisTransform.position.z);
		// The step is a tenth of the distance per frame, so MoveTowards reaches the page in about
		// ten frames whatever the distance; zero scrollingSpeed stops drag translation meanwhile.
		m_scrollToSpeed = (Vector3.Distance(thisTransform.position, m_targetPos)) * 0.1f;
		scrollingSpeed = 0;
	}
	
	
	public void ScrollMapToPage(int pageIndex)
	{	
		// Jumps at once without animating; out-of-range indices are clamped, and listeners get the
		// clamped page.
		pageIndex = Mathf.Clamp(pageIndex, 1, MaxPage);
		m_currentPage = pageIndex;
		if (PageIndexChanged != null)
        {
            PageIndexChanged(m_currentPage);
        }
		pageIndex--;
		float position = m_startPosition.y - (pageIndex * pageSize);
		thisTransform.position = new Vector3(thisTransform.position.x,position,thisTransform.position.z);
		m_targetPos = thisTransform.position;
		pagePosition = thisTransform.position.y;
		m_scrollToSpeed = 0;
		scrollingSpeed = 0;
	}
	
	

	protected override void Update()
	{
		base.Update();
		// With two or more touches the map ignores input and does not move this frame.
		if (Input.touchCount > 1)
		{
			return ;
		}
		
		if (!m_menuController.IsCameraInteractionPossible)
		{
			// Zero is the "no press" marker, so clearing both makes the next release count as no
			// drag.
			m_prevPos = Vector3.zero;
			m_touchDownPos = Vector3.zero;
			return ;
		}
		
		// While a page move is under way, input is not read.
		if (Mathf.Abs(Vector3.Distance(thisTransform.position, m_targetPos)) > 0.1f)
		{
			thisTransform.position = Vector3.MoveTowards(thisTransform.position, m_targetPos, m_scrollToSpeed);
		}
		else
		{
			if (Input.GetMouseButtonDown(0))
			{
				m_prevPos = Input.mousePosition;
				m_touchDownPos = m_prevPos;
				pagePosition = thisTransform.position.y;
			}

			if (Input.GetMouseButton(0))
			{
				m_scrollDirection = Vector3.zero;
				Vector3 newPos = Input.mousePosition;
				Vector3 dir = newPos - m_prevPos;
				dir.x = dir.z = 0f;
				// Only vertical movement counts; the pointer's distance this frame in pixels
				// becomes the drag speed, clamped to 5..80.
				scrollingSpeed = Mathf.Clamp(dir.magnitude, 5f, 80f);
				m_scrollDirection = dir.normalized;
				m_prevPos = newPos;
			}
			
			if (Input.GetMouseButtonUp(0))
			{
				if (EnablePaging)
				{
					m_scrollDirection = Vector3.zero;
					Vector3 mouseUpPos = Input.mousePosition;
					Vector3 dir = Vector3.zero;
					
					// If the press was not recorded, dir stays zero and the release never counts
					// as a page drag.
					if (m_touchDownPos != Vector3.zero)
					{
						dir = mouseUpPos - m_touchDownPos;
						dir.x = dir.z = 0f;
					}
					if (dir.magnitude >= DragThreshold)
					{
						m_touchDownPos = Vector3.zero;
						m_scrollDirection = dir.normalized;
						// A downward drag (screen y falls) goes to the next page and an upward one
						// to the previous page; past either end the page is clamped and the map
						// scrolls back to it.
						if (m_scrollDirection.y < 0)
						{
							m_currentPage++;
							if (m_currentPage <= MaxPage)
							{
								ScrollMaptoPosition();
								m_scrollDirection = Vector3.zero;
								if (PageIndexChanged != null)
								{
									PageIndexChanged(m_currentPage);
								}
								  return ;
                            }
							m_currentPage = MaxPage;
						}
						else
						{
							m_currentPage--;
							if (m_currentPage > 0)
							{
								ScrollMaptoPosition();
								m_scrollDirection = Vector3.zero;
								if (PageIndexChanged != null)
								{
									PageIndexChanged(m_currentPage);
								}
								return ;
							}
							m_currentPage = 1;
						}
						ScrollMaptoPosition();
						m_scrollDirection = Vector3.zero;
						return ;
					}

					// A drag shorter than DragThreshold scrolls back to the current page.
					if (m_touchDownPos != Vector3.zero)
					{
						m_touchDownPos = Vector3.zero;
						ScrollMaptoPosition();
						m_scrollDirection = Vector3.zero;
						return ;
					}
					
				
				}
				else
				{
					m_prevPos = Input.mousePosition;
					m_bEnableAutoScroll = true;
					maxScrollSpeed = autoScrollSpeed;
				}
			}
			
			if (m_bEnableAutoScroll)
			{
				// The direction shrinks toward zero by a factor of maxScrollSpeed * DeltaTime each
				// frame, and auto-scroll stops once it is exactly zero.
				m_scrollDirection = Vector3.Lerp(m_scrollDirection, Vector3.zero, maxScrollSpeed * DeltaTime);
				if (m_scrollDirection == Vector3.zero)
				{
					m_bEnableAutoScroll = false;
				}
			}
			
			// Last frame's position is kept so the limit below can revert to it, and so the
			// MoveTowards branch stays idle while dragging.
			m_targetPos = thisTransform.position;
			thisTransform.Translate(m_scrollDirection * DeltaTime * scrollingSpeed);
			
			// With paging, a drag may move the map at most 2 units from where the press began;
			// beyond that the map is put back to last frame's position.
			if (EnablePaging && Mathf.Abs(pagePosition - thisTransform.position.y) > 2f)
			{
				thisTransform.position = m_targetPos;
			}
			else
			{
				m_targetPos = thisTransform.position;
			}
		}
	}
}
