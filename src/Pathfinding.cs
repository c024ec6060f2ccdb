/*
 * Marks which square cells of a fixed rectangle in the level are blocked, using line casts, and
 * then finds routes across that grid with an A*-style search. Start picks the rectangle and cell
 * size from the loaded scene name and the stored quality setting; without a match, queries return
 * null. CalculatePath maps world X/Z to cell indices and clears the per-cell arrays, which are all
 * indexed [x][z]. It expands the cell with the lowest score until it reaches the target or exceeds
 * maxVisited, then writes the route into one shared array. OnDrawGizmos reads the same state to
 * draw the last search.
 */
using UnityEngine;
using System.Collections.Generic;

public class Pathfinding : MonoBehaviour {	
	/// <summary>
	/// Per-cell score for the search: steps taken so far plus the Manhattan estimate to the target;
	/// the open list is ordered by this.
	/// </summary>
	private int[][] dist;
	/// <summary>
	/// Per-cell number of unit steps from the start cell; resetAll sets it to 99999 before each
	/// search.
	/// </summary>
	private int[][] cost;
	private bool[][] visited;
	/// <summary>
	/// Back-links from each reached cell to the cell it was reached from; a link with isValid false
	/// ends the chain.
	/// </summary>
	private IntVector2[][] previous;		
	private bool[][] staticEnv;
	private bool staticEnvIsInit = false;
	private bool canConstruct = false;

	private int startX;
	private int startZ;

	/// <summary>
	/// Open list of cells waiting to be expanded, scanned linearly for the lowest score.
	/// </summary>
	private List<IntVector2> aList = new List<IntVector2> ();
	public int maxVisited = 100;
	private float sqSize = -1.0f;
	private IntVector2 targetEnd;
	public float heightY = 0.5f;
	public bool enableGizmos = false;
	private int totalVisited = 0;
	
	/// <summary>
	/// Returned by every successful CalculatePath call, so each new query overwrites the array a
	/// caller already holds.
	/// </summary>
	private Vector2[] shortestRoute = new Vector2[200];

	void Start(){
		switch(Application.loadedLevelName) {
			case "Level3Android":
			// With quality 0 and a size of 0.4, this scene gives (24+29)/0.4 = 132.5, so 133 cells
			// along X, and 34/0.4 = 85, so 86 along Z.
			if(PlayerPrefs.GetInt("qualitySetting",0) <= 0)
				getStaticEnv(-29,-4,24,30, 0.4f);
			else{
				getStaticEnv(-29,-4,24,30, 0.6f);
				// Higher quality uses bigger cells and lowers the search budget by a twentieth,
				// for example 100 - 5 = 95.
				maxVisited -= maxVisited/20;
			}
			staticEnvIsInit = true;
			break;
			
			case "Level6Android":
			if(PlayerPrefs.GetInt("qualitySetting",0) <= 0)
				getStaticEnv(-20, 3, 16, 14, 0.4f);
			else{
				getStaticEnv(-20, 3, 16, 14, 0.5f);
				maxVisited -= maxVisited/20;
			}
			staticEnvIsInit = true;
			break;
			
			case "Level12Android":
			if(PlayerPrefs.GetInt("qualitySetting",0) <= 0)
				getStaticEnv(-28,0,5,35, 0.4f);
			else{
				getStaticEnv(-25,0,5,35, 0.5f);
				maxVisited -= maxVisited/20;
			}
			staticEnvIsInit = true;
			break;
		}
		Debug.Log("Pathfinding initialized with level number:"+Application.loadedLevel);
	}
	
	void Update(){
		
	}
	
	/// <summary>
	/// If the cell is blocked, returns the first free cell among (x+1,z), (x,z+1), (x-1,z-1) and
	/// (x-1,z+1), in that order; if all are blocked it returns an invalid vector. A free cell is
	/// returned unchanged.
	/// </summary>
	private IntVector2 isInValidPosition(int beginPosX, int beginPosZ){
		if(staticEnv[beginPosX][beginPosZ]){
			if(!staticEnv[beginPosX+1][beginPosZ])
				return new IntVector2(beginPosX+1, beginPosZ);
			
			if(!staticEnv[beginPosX][beginPosZ+1])
				return new IntVector2(beginPosX, beginPosZ+1);
			
			if(!staticEnv[beginPosX-1][beginPosZ-1])
				return new IntVector2(beginPosX-1, beginPosZ-1);
			
			if(!staticEnv[beginPosX-1][beginPosZ+1])
				return new IntVector2(beginPosX-1, beginPosZ+1);
			
			Debug.Log ("Starting position ("+beginPosX+","+beginPosZ+") is in static environment. Please fix this.");
			
			return new IntVector2(false);
		}
		
		return new IntVector2(beginPosX, beginPosZ);
	}
	
	private int getCost(IntVector2 vec){
		return cost[vec.x][vec.z];
	}
	
	private void setCost(int x, int z, int gCost){
		cost[x][z] = gCost;
	}
	
	public Vector2[] CalculatePath(float currPosX, float currPosZ, float wantedPosX, float wantedPosZ){		
		if(staticEnvIsInit == false) {
			return null;
		}
		
		// Only the lower X and Z edges of the region are checked here.
		if(currPosX <= startX){
			Debug.Log("Not in pathfinding environment!");
			return null;
		}
		
		if(currPosZ <= startZ){
			Debug.Log("Not in pathfinding environment!");
			return null;
		}
		
		if(wantedPosX <= startX){
			Debug.Log("Not in pathfinding environment!");
			return null;
		}
		
		if(wantedPosZ <= startZ){
			Debug.Log("Not in pathfinding environment!");
			return null;
		}
		totalVisited = 0;		
		// The offset is positive after the checks above, so the cast floors it; with startX -29
		// and size 0.4, X -28.3 gives 0.7/0.4 = 1.75, which is cell 1.
		int beginPosX = (int)((currPosX - startX) / sqSize);
		int beginPosZ = (int)((currPosZ - startZ) / sqSize);
		int endPosX = (int)((wantedPosX - startX) / sqSize);
		int endPosZ = (int)((wantedPosZ - startZ) / sqSize);
		
		IntVector2 posMethod = isInValidPosition(beginPosX, beginPosZ);
		if(!posMethod.isValid)
			return null;
		beginPosX = posMethod.x;
		beginPosZ = posMethod.z;
		
		IntVector2 posMethodEnd = isInValidPosition(endPosX, endPosZ);
		if(!posMethodEnd.isValid){
			Debug.Log ("Endpoint is in static environment.");
			return null;
		}
		endPosX = posMethodEnd.x;
		endPosZ = posMethodEnd.z;
		
		targetEnd = new IntVector2(endPosX, endPosZ);
		
		// Clears the results of the previous query before the new search writes its scores and
		// links.
		resetAll();
		
		canConstruct = false;
		IntVector2 nextVec;
		IntVector2 item;
				
		IntVector2[] neighbours = new IntVector2[10];
		int size = -1;
		
		// The start cell's score is only the heuristic, because its step cost is 0.
		setDist(beginPosX, beginPosZ, getCostBetween(posMethod, targetEnd));
		setCost(beginPosX, beginPosZ, 0);
		addToList(beginPosX, beginPosZ);
		
		// An empty open list before the target is reached means there is no route; canConstruct
		// stays false.
		while(!isEmptyList()){
			nextVec = getSmallestVec(true);
			if(nextVec.sameAs(targetEnd)){
				reconstructPath();
				break;
			}
			
			setVisited(nextVec);
			
			++totalVisited;
			
			// Stops searches that would expand more than maxVisited cells, and returns null even
			// when a route exists beyond that budget.
			if(totalVisited > maxVisited){
				Debug.Log("Maximum visited amount is reached! returning null...");
				return null;
			}
			
			size = getNeighbours(nextVec, ref neighbours);
			for(int i = 0; i < size; i++){
				item = neighbours[i];
				
				// Each of the four moves costs one step, so the best score a neighbour can get
				// through this cell is this cell's cost + 1 + Manhattan distance.
				int costAB = getCost(nextVec) + 1;
				int bestCost = costAB + getCostBetween(item, targetEnd);
				
				// A cell that is already known is only re-linked when the new score is strictly
				// lower; it is not added to the list again.
				if(isVisited(item) || aList.Contains(item)){
					if(getDist(item) > bestCost){
						setCost(item.x, item.z, costAB);
						setDist(item.x, item.z, bestCost);
						setPrevious(item, nextVec);
					}
				}
				else{
					setCost(item.x, item.z, costAB);
					setDist(item.x, item.z, bestCost);
					setPrevious(item, nextVec);
				
					if(!isVisited(item))
						addToList(item);
				}
			}	
			
		}
		
		if(!canConstruct){
			Debug.Log("No path has been found!");
			return null; //nothing found :(
		}
		
		IntVector2 truVec = targetEnd; //i will write shortestRoute IntVector2 array from the back
		int intCounter = 0;
		float sqSizeDiv = sqSize/2.0f;
		// Walks the back-links from the target; the start cell keeps the invalid link from
		// resetAll, so it is written last. A route start→A→target fills [target, A, start].
		while(truVec.isValid){
			
			// Converts a cell index to its world-space centre; cell 1 with startX -29 and size 0.4
			// gives 0.4 - 29 + 0.2 = -28.4.
			shortestRoute[intCounter] = new Vector2(truVec.x*sqSize+startX+sqSizeDiv, truVec.z*sqSize+startZ+sqSizeDiv);
			
			truVec = getPrevious(truVec);
			intCounter++;
		}
		
		// Marks the end of the route, since the array is longer than the path.
		shortestRoute[intCounter] = new Vector2(99999, 99999);
		
		return shortestRoute;
	}
	
	private void getStaticEnv(int x1, int z1, int x2, int z2, float squareSize){
		// Plus one covers a partial cell at the far edge.
		int x = (int)((x2-x1)/squareSize)+1;
		int z = (int)((z2-z1)/squareSize)+1;
				
		dist = new int[x][];
		
		for(int i = 0; i < x; i++){
			dist[i] = new int[z];
		}
				
		visited = new bool[x][];
		
		for(int i = 0; i < x; i++){
			visited[i] = new bool[z];
		}
				
		previous = new IntVector2[x][];
		
		for(int i = 0; i < x; i++){
			previous[i] = new IntVector2[z];
		}
				
		cost = new int[x][];
		
		for(int i = 0; i < x; i++){
			cost[i] = new int[z];
		}
				
		staticEnv = new bool[x][];
		
		for(int i = 0; i < x; i++){
			staticEnv[i] = new bool[z];
		}
				
		int LayerMask = -1058309;
		
		// Terrain colliders are switched off so the ground itself does not mark every cell as
		// blocked, and switched back on after the scan.
		Terrain[] terrains = (Terrain[]) FindObjectsOfType(typeof(Terrain));
		for(int i = 0; i < terrains.Length; i++){
			terrains[i].GetComponent<TerrainCollider>().enabled = false; //disable terrains for Linecast!
		}
		
		for(int i = 0; i < staticEnv.Length; i++){
			for(int j = 0; j < staticEnv[i].Length; j++){
				// A cell is blocked if either diagonal of its square, cast from y -15 up to y 5,
				// hits a collider on the mask.
				if(Physics.Linecast (new Vector3(i*squareSize+x1, -15, j*squareSize+z1), new Vector3(i*squareSize+x1+squareSize, 5, j*squareSize+z1+squareSize), LayerMask ) ||
				   Physics.Linecast(new Vector3(i*squareSize+x1+squareSize, -15, j*squareSize+z1), new Vector3(i*squareSize+x1, 5, j*squareSize+z1+squareSize), LayerMask) )
					staticEnv[i][j] = true;
				else
					staticEnv[i][j] = false;
			}
		}
		
		for(int i = 0; i < terrains.Length; i++){
			terrains[i].GetComponent<TerrainCollider>().enabled = true; //enable terrains back!
		}
		
		// The origin and cell size are stored only after the grid is built; all later
		// world-to-cell conversions depend on them.
		sqSize = squareSize;
		startX = x1;
		startZ = z1;
	}
	
	public bool isStaticEnv(Vector3 TP){
		if(staticEnvIsInit == false) {
			return false;
		}
		
		// Uses the same flooring conversion as CalculatePath to find the cell that contains the
		// point.
		return staticEnv[(int)((TP.x - startX)/sqSize)][(int)((TP.z - startZ)/sqSize)];
	}
	
	private void reconstructPath(){
		canConstruct = true;
	}
	
	/// <summary>
	/// Writes up to four in-bounds, unblocked neighbours (up, right, left, down) into the front of
	/// the caller's array and returns how many were written.
	/// </summary>
	private int getNeighbours(IntVector2 vec, ref IntVector2[] neighbours){
		int counter = 0;
		
		int x = staticEnv.Length;
		int z = staticEnv[0].Length;
		
		int zUp = vec.z+1;
		int zDown = vec.z-1;
		int xUp = vec.x+1;
		int xDown = vec.x-1;
		
		//up
		if(zUp < z && !staticEnv[vec.x][zUp]){
			neighbours[counter++].setData(vec.x, zUp);
		}
		//right
		if(xUp < x && !staticEnv[xUp][vec.z]){
			neighbours[counter++].setData(xUp, vec.z);
		}
				
		//left
		if(xDown >= 0 && !staticEnv[xDown][vec.z]){
			neighbours[counter++].setData(xDown, vec.z);
		}
		//down
		if(zDown >= 0 && !staticEnv[vec.x][zDown]){
			neighbours[counter++].setData(vec.x, zDown);
		}
		
		return counter;
	}
	
	private int getCostBetween(IntVector2 source, IntVector2 to){
		// Manhattan distance, which equals the true step count on an open grid with only four-way
		// moves.
		return Mathf.Abs(source.x - to.x) + Mathf.Abs(source.z - to.z); //using heuristic path search algorithm. This type has only left,right,top,bottom line tracking, does not count for diagonal lines
	}
	
	private int getDist(IntVector2 vec){
		return dist[vec.x][vec.z];
	}
	
	private void setDist(int x, int y, int value){
		dist[x][y] = value;
	}
	
	private void setPrevious(IntVector2 vec1, IntVector2 vec2){
		previous[vec1.x][vec1.z] = vec2;
	}
	
	private bool isEmptyList(){
		return (aList.Count == 0);
	}
	
	private void setVisited(IntVector2 vec){
		visited[vec.x][vec.z] = true;
	}
	
	private bool isVisited(IntVector2 vec){
		return visited[vec.x][vec.z];
	}
	
	/// <summary>
	/// Ties keep the earliest entry in the list. The chosen cell is removed whatever the argument
	/// says.
	/// </summary>
	private IntVector2 getSmallestVec(bool remove){
		IntVector2 nextVec;
		IntVector2 foundVec = new IntVector2(false);
		
		int smallestDist = 99999;
		for(int i = 0; i < aList.Count; i++){
			nextVec = aList[i];
			if(smallestDist > dist[nextVec.x][nextVec.z]){				
				smallestDist = dist[nextVec.x][nextVec.z];
				foundVec = nextVec;
			}
		}
		aList.Remove(foundVec);
		return foundVec;
	}
	
	private void addToList(int x, int y){
		aList.Add(new IntVector2(x, y));
	}
	
	private IntVector2 getPrevious(IntVector2 vec){
		return previous[vec.x][vec.z];
	}
	
	private void addToList(IntVector2 vec){
		aList.Add(vec);
	}
	
	private void resetAll(){
		for(int i = 0; i < dist.Length; i++){
			for(int j = 0; j < dist[i].Length; j++){
				dist[i][j] = 0;
				
				visited[i][j] = false;
				
				// Clearing every back-link is what ends the route walk at the start cell.
				previous[i][j].isValid = false;
				
				// 99999 marks a cell as not reached yet.
				cost[i][j] = 99999;
			}
		}
		aList.Clear();
	}
	
	/// <summary>
	/// Draws a cross on each cell: green along the last route (except the start cell), red on
	/// blocked cells, and blue on expanded cells.
	/// </summary>
	void OnDrawGizmos () {
   		if(enableGizmos == false)
   			return;
		
		      Gizmos.color = Color.blue;
		
		Gizmos.color = Color.green;
		
		if(canConstruct){
			IntVector2 truVec = targetEnd;
			while( getPrevious(truVec).isValid ){
				Gizmos.DrawLine (new Vector3(truVec.x * sqSize+startX, heightY, truVec.z * sqSize+startZ), new Vector3(truVec.x * sqSize+startX+sqSize, heightY, truVec.z * sqSize+startZ+sqSize));
				Gizmos.DrawLine (new Vector3(truVec.x * sqSize+startX+sqSize, heightY, truVec.z * sqSize+startZ), new Vector3(truVec.x * sqSize+startX, heightY, truVec.z * sqSize+startZ+sqSize));
				
				truVec = getPrevious(truVec);
			}
		}
		
		if(staticEnvIsInit){
			Gizmos.color = Color.red;
			for(int i = 0; i < staticEnv.Length; i++){
				for(int j = 0; j < staticEnv[i].Length; j++){
					if(staticEnv[i][j]){
						Gizmos.DrawLine (new Vector3(i * sqSize+startX, heightY, j * sqSize+startZ), new Vector3(i * sqSize+startX+sqSize, heightY, j * sqSize+startZ+sqSize));
						Gizmos.DrawLine (new Vector3(i * sqSize+startX+sqSize, heightY, j * sqSize+startZ), new Vector3(i * sqSize+startX, heightY, j * sqSize+startZ+sqSize));
					}
				}
			}
		}
		
		if(staticEnvIsInit){
			Gizmos.color = Color.blue;
			for(int i = 0; i < staticEnv.Length; i++){
				for(int j = 0; j < staticEnv[i].Length; j++){
					if(visited[i][j])
						Gizmos.DrawLine (new Vector3(i * sqSize+startX, heightY, j * sqSize+startZ), new Vector3(i * sqSize+startX+sqSize, heightY, j * sqSize+startZ+sqSize));
				}
			}
		}
   }
}
