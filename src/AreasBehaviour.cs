/*
 * Opens new worlds in the level select based on saved progress. On the first Update it checks each
 * group of four completed levels (1–4, 5–8, 9–12). For a complete group whose world is not yet
 * marked open, it disables the rail camera and player control. It then points the camera at that
 * world's wall, moves the player to Spawn, marks the world open and starts a timed opening. Worlds
 * that are already open have their wall destroyed, and the saved player and camera positions are
 * restored. Over later frames, the timed opening stops the wall particles after 1 second, destroys
 * the wall after 2.5 seconds, and then hands control back.
 */
using UnityEngine;

public class AreasBehaviour : MonoBehaviour 
{
    private GameObject world2Open;
    private GameObject world3Open;
	private GameObject world4Open;
    private GameObject CAM;
    private GameObject world2WallA;
	private GameObject world3WallA;
    private GameObject world2WallB;
	private GameObject world3WallB;
	private GameObject world4WallA;
	private GameObject world4WallB;

    /// <summary>
    /// Seconds since the current opening started.
    /// </summary>
    private float waitingOpen;
    private bool isOpening;
    private GameObject player;
	/// <summary>
	/// Makes the progress check run once, on the first Update rather than in Start.
	/// </summary>
	private bool firstTime = true;
	/// <summary>
	/// Holds -1 until an opening starts. After that it holds 2, 3 or 4 to pick the wall being
	/// opened.
	/// </summary>
	private int worldIndex = -1;

	// Use this for initialization
	void Start () 
    {
        world2Open = GameObject.Find("WorldOpenPositions/World2");
        world3Open = GameObject.Find("WorldOpenPositions/World3");
		world4Open = GameObject.Find("WorldOpenPositions/World4");
        // Each CompletedWall object must have two children. Child 0 is used as wall A and child 1
        // as wall B.
        world2WallA = GameObject.Find("CompletedWall2").transform.GetChild(0).gameObject;
        world2WallB = GameObject.Find("CompletedWall2").transform.GetChild(1).gameObject;
		world3WallA = GameObject.Find("CompletedWall3").transform.GetChild(0).gameObject;
		world3WallB = GameObject.Find("CompletedWall3").transform.GetChild(1).gameObject;
		world4WallA = GameObject.Find("CompletedWall4").transform.GetChild(0).gameObject;
		world4WallB = GameObject.Find("CompletedWall4").transform.GetChild(1).gameObject;
        CAM = GameObject.FindWithTag("MainCamera");
        player = GameObject.FindWithTag("Player");
	}

	
	// Update is called once per frame
	void Update () 
    {
		if(firstTime)
		{
			firstTime = false;
			// Levels 1–4 unlock the second world, whose open flag in SavedGameData is index 0.
			if (SavedGameData.hasCompletedLevel(1) && SavedGameData.hasCompletedLevel(2) && SavedGameData.hasCompletedLevel(3) && SavedGameData.hasCompletedLevel(4))
			{
				if (!SavedGameData.getWorldOpen(0))
				{
					CAM.GetComponent<RailCamera>().enabled = false;
					player.GetComponent<CharacterMotor>().canControl = false;
					CAM.transform.position = world2Open.transform.position;
					// B + (A - B) reduces to A's position, so the camera looks 1 unit above wall
					// A.
					CAM.transform.LookAt(world2WallB.transform.position + (world2WallA.transform.position - world2WallB.transform.position) + new Vector3(0,1,0));
					
					waitingOpen = 0;
					worldIndex = 2;
					// The player is placed 1 unit above Spawn.
					player.transform.position = GameObject.Find("Spawn").transform.position + new Vector3(0,1,0);
					isOpening = true;
					SavedGameData.setOpenWorld(0);
				}
				else
				{
					// A saved position of Vector3.zero is treated as no saved position.
					if (SavedGameData.getPlayerPositionInLevelSelect() != Vector3.zero)
					{
						player.transform.position = SavedGameData.getPlayerPositionInLevelSelect();
						CAM.transform.position = SavedGameData.getCameraPositionInLevelSelect();
					}
					
					Destroy(GameObject.Find("CompletedWall2"));
				}
			}
			else if (SavedGameData.getPlayerPositionInLevelSelect() != Vector3.zero)
			{
				player.transform.position = SavedGameData.getPlayerPositionInLevelSelect();
				CAM.transform.position = SavedGameData.getCameraPositionInLevelSelect();
			}
				
			// These blocks run in the same pass and share worldIndex, isOpening and waitingOpen.
			// If several worlds are pending at once, the last block to run sets the camera view
			// and worldIndex.
			if (SavedGameData.hasCompletedLevel(5) && SavedGameData.hasCompletedLevel(6) && SavedGameData.hasCompletedLevel(7) && SavedGameData.hasCompletedLevel(8))
			{
				if (!SavedGameData.getWorldOpen(1))
				{
                    CAM.GetComponent<RailCamera>().enabled = false;
					CAM.transform.position = world3Open.transform.position;
                    player.GetComponent<CharacterMotor>().canControl = false;
					CAM.transform.LookAt(world3WallB.transform.position + (world3WallA.transform.position - world3WallB.transform.position) + new Vector3(0,1,0));

					waitingOpen = 0;
					worldIndex = 3;
					isOpening = true;
					player.transform.position = GameObject.Find("Spawn").transform.position + new Vector3(0,1,0);
					SavedGameData.setOpenWorld(1);
				}
				else
				{
					if (SavedGameData.getPlayerPositionInLevelSelect() != Vector3.zero)
					{
						player.transform.position = SavedGameData.getPlayerPositionInLevelSelect();
						CAM.transform.position = SavedGameData.getCameraPositionInLevelSelect();
					}					
					Destroy(GameObject.Find("CompletedWall3"));
				}
			}

			if (SavedGameData.hasCompletedLevel(9) && SavedGameData.hasCompletedLevel(10) && SavedGameData.hasCompletedLevel(11) && SavedGameData.hasCompletedLevel(12))
			{
				if (!SavedGameData.getWorldOpen(2))
				{
                    CAM.GetComponent<RailCamera>().enabled = false;
					CAM.transform.position = world4Open.transform.position;
                    player.GetComponent<CharacterMotor>().canControl = false;
					CAM.transform.LookAt(world4WallB.transform.position + (world4WallA.transform.position - world4WallB.transform.position) + new Vector3(0,1,0));

					waitingOpen = 0;
					worldIndex = 4;
					isOpening = true;

					player.transform.position = GameObject.Find("Spawn").transform.position + new Vector3(0,1,0);
					SavedGameData.setOpenWorld(2);
				}
				else
				{
					if (SavedGameData.getPlayerPositionInLevelSelect() != Vector3.zero)
					{
						player.transform.position = SavedGameData.getPlayerPositionInLevelSelect();
						CAM.transform.position = SavedGameData.getCameraPositionInLevelSelect();
					}					
					Destroy(GameObject.Find("CompletedWall4"));
				}
			}
		}

        // The camera and player stay locked until this timeline reaches 2.5 seconds.
        if (isOpening)
        {
            waitingOpen += Time.deltaTime;
            // After 1 second, the chosen wall's particle systems are told to stop, and this
            // repeats every frame until the wall is destroyed.
            if (waitingOpen > 1)
            {

				switch (worldIndex)
				{
					case 2:
	                	world2WallA.particleSystem.Stop();
	                	world2WallB.particleSystem.Stop();
						break;
		            case 3:
		               	world3WallA.particleSystem.Stop();
		               	world3WallB.particleSystem.Stop();
		                break;
		            case 4:
		               	world4WallA.particleSystem.Stop();
		               	world4WallB.particleSystem.Stop();
		                break;
				}
            }

            // After 2.5 seconds, the wall is destroyed and the rail camera and player control are
            // turned back on.
            if(waitingOpen > 2.5f)
            {
                if (worldIndex == 2)
                {
                    Destroy(GameObject.Find("CompletedWall2"));
                }
                else if (worldIndex == 3)
                {
                    Destroy(GameObject.Find("CompletedWall3"));
                }
                else if (worldIndex == 4)
                {
                    Destroy(GameObject.Find("CompletedWall4"));
                }

                isOpening = false;
                CAM.GetComponent<RailCamera>().enabled = true;
                player.GetComponent<CharacterMotor>().canControl = true;
            }
        }
	}


}
