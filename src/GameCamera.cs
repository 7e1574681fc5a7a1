using UnityEngine;

/// <summary>
/// Spring-damped camera that orbits the midpoint of Point1 and Point2 and pulls back as they move
/// apart.
/// </summary>
public class GameCamera : PlayMotionBehaviour
{
    public float Theta_Deg = 270.0f;    // Angle around player.
    public float Phi_Deg;               // Angle toward player.
    /// <summary>
    /// 0.5 aims at the exact midpoint; 0 aims at Point1 and 1 at Point2.
    /// </summary>
    public float distFactor=0.5f;	  // Ratio of a player-2 player displacement vector towards player 1 + 2, based on this, we locate the central pt of 2 players
    public float yOffset=1.0f;
    public float Rigidity = 100.0f;      // Prop. of return force.
    public float Damping = 0.7f;        // Proportion (negligible) of resistance force.
    public float dMin = 1.0f;           // Player distance's range start.
    public float dMax = 9.0f;           // Player distance's range end.
    public float rMin = 4.0f;           // Camera position range start.
    /// <summary>
    /// Distances from dMin to dMax map linearly onto radii from rMin to rMax. With the defaults, d
    /// = 5 gives r = 4 + 4/(8/6) = 7.
    /// </summary>
    public float rMax = 10.0f;          // Camera position range end.
    
    //Additional vars to deal with lookat offset smoothing
    
    public float OffsetRigidity = 300.0f;      // This should rarely change.
    public float OffsetDamping = 0.2f;        // Proportion (heavy) of resist force.
    
    public float MaxCamSpeed  = 1.0f;
    public float MaxOffsetSpeed = 1.0f;
	
	private Vector3 LookAtPoint = new Vector3(0.0f,0.0f,0.0f);
	private Vector3 vel = new Vector3(0.0f,0.0f,0.0f);
	private Vector3 offVel = new Vector3(0.0f, 0.0f, 0.0f);
	
	private float m;                // Temporary val.
	private float c;                // Temporary val.
	private float Theta;            // Angle in radians around y axis
	private float Phi;              // Angle in radian towards y axis
	
	public Transform Point1;
	public Transform Point2;
    public float m_fSpecificRadius = 2.0f;
    public bool bIsSpecificRadius = false;
	
	public GUISkin customSkin;
	
	protected override void Awake ()
	{
		Init ();
	}
	
	private void Start () 
	{
		// Init runs again here and on every Update, so Inspector edits to the angles and ranges
		// take effect right away.
		Init ();
		if (Point1 != null)
		{
			m_point1SM = Point1.GetComponent<StateManager>();
			// The first child is taken as the height reference, so each fighter's first child must
			// exist.
			m_point1Palvis = Point1.GetChild(0);
		}
		if (Point2 != null)
		{
			m_point2SM = Point2.GetComponent<StateManager>();
			m_point2Palvis = Point2.GetChild(0);
		}
	}
	
	/// <summary>
	/// Places the camera at its target at once, with no smoothing, and resets its orientation.
	/// </summary>
	public void Snap()
	{
		// a check wheter the Point1 or Point2 is not assigned -> that will give the nullReference exception error
		if(Point1 == null || Point2 == null){return;}
		
		Vector3 diffVect = Point2.position - Point1.position;						// Get difference vector (2P - P1).
		Vector3 relativeLookAtPoint = Point1.position + diffVect * distFactor;		// Compute relative displacement.
		
		float h = 0.0f;
		// One fifth of the summed child heights, or an average of 2.5 units per unit, lifts the
		// look point as the fighters rise.
		h = (m_point1Palvis.position.y + m_point2Palvis.position.y) / 5.0f;
		relativeLookAtPoint.y += yOffset + h;									// Add "yOffset" for lookat a bit upper.
		LookAtPoint = relativeLookAtPoint;																// Point of interpolation.		
		
		float d = diffVect.magnitude;									// Distance 2P-P1
		float r;										// Resultant camera radius
		if(d<dMin)
		{
			r = rMin;
		}
		else if (d>dMax)
		{
			r = rMax;
		}
        else if( bIsSpecificRadius==true)
        {
            r = m_fSpecificRadius;
        }
		else
		{
			r = (d-dMin)/m+rMin;									// Linear function.
		}
		float phi = Mathf.Atan2(diffVect.z, diffVect.x);				// Angle between 2P-P1 vector and X axis
		Vector3 relativeCameraPosition;									// Position's displacement vector (relative to the look at point).
		relativeCameraPosition.y = r * Mathf.Sin(Phi);					// Height.
		// Horizontal part of the radius, so the orbit keeps total length r at elevation Phi.
		d = Mathf.Sqrt(r * r - relativeCameraPosition.y * relativeCameraPosition.y);	// Hypotenuse.
		// Adding phi keeps the camera at a fixed angle to the line between the fighters, so it
		// turns as they circle.
		relativeCameraPosition.x = d * Mathf.Cos(Theta + phi);			// x-pos. (y-axis rotation).
		relativeCameraPosition.z = d * Mathf.Sin(Theta + phi);			// z-pos. (y-axis rotation).
		relativeCameraPosition = relativeCameraPosition + LookAtPoint;						// Position (rotation around LookAtPoint).
		
		Vector3 Right, Up, Forward;
		Vector3 relativeForward = LookAtPoint - relativeCameraPosition;				// Forward.
		relativeForward.Normalize();									// Normalized.
		Up = Vector3.up;												// Approx. up.
		Right = Vector3.Cross(Up, relativeForward);							// Right.
		Right.Normalize();												// Normalized.
		Up = Vector3.Cross(relativeForward, Right);							// Accurate up.
		transform.right = Right;										// Basis.
		transform.up = Up;												// Basis.
		transform.forward = relativeForward;											// Basis.
		transform.position = relativeCameraPosition;													// New basis' origin = camera's position.
	}
	
	public void Init()
	{
		// This is the distance span over the radius span, so it is divided, not multiplied. rMax
		// equal to rMin makes it infinite.
		m = (dMax - dMin)/(rMax - rMin);								// Finding slope for the rate function.
			
		Theta = Theta_Deg * Mathf.Deg2Rad;								// Theta is the rotation angle around the y axis
		Phi = (Phi_Deg) * Mathf.Deg2Rad;								// Phi is angle down from y axis
		if (Point1 != null)
		{
			m_point1SM = Point1.GetComponent<StateManager>();
			m_point1Palvis = Point1.GetChild(0);
		}
		if (Point2 != null)
		{
			m_point2SM = Point2.GetComponent<StateManager>();
			m_point2Palvis = Point2.GetChild(0);
		}
	}
	
	private StateManager m_point1SM;
	private StateManager m_point2SM;
	private Transform m_point1Palvis;
	private Transform m_point2Palvis;
	
	protected override void Update () 
	{
		// a check wheter the Point1 or Point2 is not assigned -> that will give the nullReference exception error
		if(Point1 == null || Point2 == null){return;}
		
		Init();
		Vector3 diffVect = Point2.position - Point1.position;						// Get difference vector (2P - P1).
		Vector3 relativeLookAtPoint = Point1.position + diffVect * distFactor;		// Compute relative displacement.
		
		
		float h = 0.0f;
		h = (m_point1Palvis.position.y + m_point2Palvis.position.y) / 5.0f;
		relativeLookAtPoint.y += yOffset + h;									// Add "yOffset" for lookat a bit upper.
		
		
		// Offset the look at point gradually so we can get a smooth motion when this gets suddenly changed
		// Dictate that the springyness factor we're using is always the really high one:
		Vector3 offDispl = (relativeLookAtPoint - LookAtPoint) * OffsetRigidity;		// Compute displacement vector to destination.
		float deltaTime = Time.deltaTime;								// Passed time (to guarantee same simulated time if not render same frames per seconds).
		if(deltaTime>1)
		{
			// Caps very long frames so a hitch cannot fling the spring past its target.
			deltaTime = 1;
		}
		// The old velocity is also scaled by deltaTime, so it decays mostly within one frame and
		// behaves closer to a critically damped follow.
		offVel = offVel * (1-OffsetDamping) * deltaTime + offDispl * deltaTime;		// Compute new velocity.
		float offSp = offVel.magnitude;									// Compute also magnitude.
		if(offSp>MaxOffsetSpeed)
		{
			offSp = MaxOffsetSpeed;
		}
		// Capping the speed stops large jumps in the target from snapping the view.
		offVel = offVel.normalized * offSp;								// Impose magnitude limit.
		LookAtPoint  = LookAtPoint + offVel * deltaTime;						// Update position.
		
		
		float vecDist = Vector3.Distance(LookAtPoint,transform.position);
		
		float d = diffVect.magnitude;									// Distance 2P-P1
		float r;										// Resultant camera radius
		if(d<dMin)
		{
			r = rMin;
		}
		else if (d>dMax)
		{
			r = rMax;
		}
        else if( bIsSpecificRadius==true)
        {
            r = m_fSpecificRadius;
        }
		else
		{
			r = (d-dMin)/m+rMin;									// Linear function.
		}
		float phi = Mathf.Atan2(diffVect.z, diffVect.x);				// Angle between 2P-P1 vector and X axis
		Vector3 relativeCameraPosition;									// Position's displacement vector (relative to the look at point).
		relativeCameraPosition.y = r * Mathf.Sin(Phi);					// Height.
		d = Mathf.Sqrt(r * r - relativeCameraPosition.y * relativeCameraPosition.y);	// Hypotenuse.
		relativeCameraPosition.x = d * Mathf.Cos(Theta + phi);			// x-pos. (y-axis rotation).
		relativeCameraPosition.z = d * Mathf.Sin(Theta + phi);			// z-pos. (y-axis rotation).
		relativeCameraPosition = relativeCameraPosition + LookAtPoint;						// Position (rotation around LookAtPoint).
		
		Vector3 Right, Up, Forward;
		Vector3 CurrentPos = transform.position;
		Vector3 displ = (relativeCameraPosition - CurrentPos) * Rigidity;				// Compute displacement vector to destination.
		vel = vel * (1-Damping) * deltaTime + displ * deltaTime;		// Compute new velocity.
		float sp = vel.magnitude;										// Compute also magnitude.
		if(sp>MaxCamSpeed)
		{
			sp = MaxCamSpeed;
		}
		vel = vel.normalized * sp;										// Impose magnitude limit.
		relativeCameraPosition = CurrentPos + vel * deltaTime;							// Update position.
		// Orientation aims at the smoothed look point, not at the raw midpoint.
		Forward = LookAtPoint - relativeCameraPosition;												// Forward.
		Forward.Normalize();											// Normalized.
		Up = Vector3.up;												// Approx. up.
		Right = Vector3.Cross(Up, Forward);								// Right.
		Right.Normalize();												// Normalized.
		Up = Vector3.Cross(Forward, Right);								// Accurate up.
		transform.right = Right;										// Basis.
		transform.up = Up;												// Basis.
		transform.forward = Forward;									// Basis.
		transform.position = relativeCameraPosition;													// New basis' origin = camera's position.
	}
	public Vector3 GetCurrentLookAtPt()
	{
		return LookAtPoint;
	}
	
	private bool isConfigOn = false;
	
	private void OnGUI()
	{
	}
}
