using UnityEngine;

/// <summary>
/// One link of a chaser's route, copied from a RouteNodeInfo by SkeletonEnemyBehaviour and
/// OrcEnemyBehaviour (one per attached node). It is a struct: the chasers fill a fresh local
/// field by field, and CheckpointController keeps the current node as a copy. A null thisNode
/// marks the end of the route.
/// </summary>
public struct RouteNode {
	public GameObject thisNode;
	public GameObject attachedToNode;
	public bool stopChasing;
	public bool jumpToNextNode;
	public float speedIncrease;
	public bool enableCollider;
	public bool doKnockBack;
	public bool freeFalling;
	public FallingRockBehaviour fallingRock;
}
