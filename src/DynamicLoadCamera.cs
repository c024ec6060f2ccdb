/*
 * Moves the player between copies of the world using a clip-plane sweep on this camera. Layer 26
 * always goes to the main camera, and this camera draws everything else. A request from keys A, S
 * or D sums the offsets between cameraPositions. During the hiding phase the near and far planes
 * close in until they meet, then the player, main camera and debug object are shifted. During the
 * showing phase the planes open back out to their saved values. In both phases, layer 2 is given
 * to the main camera whenever the player's body bounds fall outside this camera's frustum.
 */
using UnityEngine;

public class DynamicLoadCamera : MonoBehaviour 
{
	private float totalTime = 0.0f;
	public Transform[] cameraPositions;
	private Vector3[] diffCamPos;
	private int currentPos = 0;
	
	public float speedHide = 15.0f;
	public float speedShow = 15.0f;
	
	private Camera mainCam;
	// Use this for initialization
	private GameObject player;
	private bool isShowing = false;
	private float nearClip, farClip;
	private bool isHiding = false;
	public bool useFOV = false;
	private AdjustDynamicLayer ADLPlayer;
	private Vector3 movingVect = Vector3.zero;
	private RailCamera RC;
	
	public Transform[] startNodes;
	
	// ----------------------
	// DEBUG_MODEL
	private GameObject DEBUG_COLLIDER;
	// ----------------------
	void Start () 
	{
		DEBUG_COLLIDER = GameObject.Find("DBGCOLLIDER");
		
		diffCamPos = new Vector3[cameraPositions.Length];
		
		for(int i = 0; i < cameraPositions.Length - 1; i++)
		{
			// Each entry holds the offset from one position to the next. The last entry stays
			// zero.
			diffCamPos[i] = cameraPositions[i].position - cameraPositions[i+1].position;
		}
		
		nearClip = camera.nearClipPlane;
		farClip = camera.farClipPlane;
		
		currentPos = 0;
		
		mainCam = GameObject.FindWithTag("MainCamera").camera;
		player = GameObject.FindWithTag("Player");
		
		ADLPlayer = GameObject.Find("Player/SK_Body").GetComponent<AdjustDynamicLayer>();
		
		RC = mainCam.GetComponent<RailCamera>();
		
		mainCam.cullingMask = 1 << 26;
		camera.cullingMask = ~(1 << 26);
	}
	
	void goToWorld(int index)
	{
		// Requests are ignored while a sweep runs, so holding a key does not restart it.
		if(isHiding || isShowing)
		{
			return;
		}
		
		int copyCurrentPos = currentPos;
		movingVect = Vector3.zero;
		// Example: going from 0 to 2 gives (p0−p1)+(p1−p2) = p0−p2, and moveDynamicObjects
		// subtracts this, moving things by p2−p0. Going from 2 back to 0 gives p2−p0 instead.
		if(index > currentPos)
		{
			for(; copyCurrentPos < index; copyCurrentPos++)
			{
				movingVect += diffCamPos[copyCurrentPos];
			}
		}
		else if(currentPos > index)
		{
			for(int i = index; i < copyCurrentPos; i++)
			{
				movingVect -= diffCamPos[i];	
			}
		}
		
		
		isHiding = true;
		camera.cullingMask = ~(1 << 26);
		mainCam.cullingMask = 1 << 26;
		// currentPos changes now, although the objects move only when the hiding phase ends.
		currentPos = index;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetKey(KeyCode.A))
		{
			goToWorld(0);
		}
		if(Input.GetKey(KeyCode.S))
		{
			goToWorld(1);
		}
		
		if(Input.GetKey(KeyCode.D))
		{
			goToWorld(2);
		}
		
		if(isHiding)
		{
			camera.farClipPlane -= Time.deltaTime * speedHide;
			camera.nearClipPlane += Time.deltaTime * speedHide;
			if(useFOV)
			{
				// The FOV widens in step with the clip planes. With farClip 1000 and speedHide 15,
				// that is 100/500 × 15 = 3 degrees per second, capped at 160.
				camera.fieldOfView += (Time.deltaTime * (100.0f/(farClip/2.0f))) * speedHide;
				if(camera.fieldOfView > 160.0f)
				{
					camera.fieldOfView = 160.0f;
				}
			}
			
			Plane[] planes = GeometryUtility.CalculateFrustumPlanes(camera);
			if(!GeometryUtility.TestPlanesAABB(planes, ADLPlayer.renderer.bounds))
			{
				camera.cullingMask = ~((1 << 2) | (1 << 26));
				mainCam.cullingMask = (1 << 2) | (1 << 26);
				
			}
			else
			{
				camera.cullingMask = ~(1 << 26);
				mainCam.cullingMask = 1 << 26;
				
			}
			
			// The planes meet when the far plane crosses the near plane. Both are then set to
			// farClip/2, the objects move, and the showing phase starts.
			if(camera.farClipPlane < camera.nearClipPlane)
			{
				if(useFOV)
				{
					camera.fieldOfView = 160.0f;
				}
				camera.farClipPlane = farClip/2.0f;
				camera.nearClipPlane = camera.farClipPlane;
				camera.cullingMask = ~((1 << 2) | (1 << 26));
				mainCam.cullingMask = (1 << 2) | (1 << 26);
				moveDynamicObjects();
				isHiding = false;
				isShowing = true;
				
			}

		}
		
		if(isShowing)
		{
			camera.farClipPlane += Time.deltaTime * speedShow;
			camera.nearClipPlane -= Time.deltaTime * speedShow;
			
			if(useFOV)
			{
				camera.fieldOfView -= (Time.deltaTime * (100.0f/(farClip/2.0f))) * speedShow;
				if(camera.fieldOfView < 60.0f)
				{
					camera.fieldOfView = 60.0f;
				}
			}
			
			Plane[] planes = GeometryUtility.CalculateFrustumPlanes(camera);
			if(GeometryUtility.TestPlanesAABB(planes, ADLPlayer.renderer.bounds))
			{
				camera.cullingMask = ~(1 << 26);
				mainCam.cullingMask = 1 << 26;
				
			}
			else
			{
				camera.cullingMask = ~((1 << 2) | (1 << 26));
				mainCam.cullingMask = (1 << 2) | (1 << 26);
					
			}
			
			// The sweep ends once the far plane passes the saved farClip. Both planes and the
			// layer split are then restored.
			if(camera.farClipPlane > farClip)
			{
				if(useFOV)
				{
					camera.fieldOfView = 60.0f;
				}
				camera.farClipPlane = farClip;
				camera.nearClipPlane = nearClip;
				isShowing = false;
				camera.cullingMask = ~(1 << 26);
				mainCam.cullingMask = 1 << 26;
				
			}
			
		}
	}
	
	private void moveDynamicObjects()
	{
		// All three objects shift by the same vector, so their positions relative to each other
		// are kept.
		player.transform.position -= movingVect;
		mainCam.transform.position -= movingVect;
		DEBUG_COLLIDER.transform.position -= movingVect;
	}
}
