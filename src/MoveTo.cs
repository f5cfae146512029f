/*
 * Steers a NavMeshAgent to the goal's x and z at the height of the object named WalkableQuad,
 * resetting the destination only when the goal moves.
 */
using UnityEngine;
using UnityEngine.AI;

public class MoveTo : MonoBehaviour {
 
	public Transform goal;

	private Vector3 oldPos;
	private NavMeshAgent agent;

	public Vector3 positionThrown;
	public float lapsThrown;
	public float whatthe;

	void Start () {
		whatthe = GameObject.Find("WalkableQuad").transform.position.y;
		agent = GetComponent<NavMeshAgent>();
		Vector3 dest = oldPos = new Vector3(goal.position.x, whatthe ,goal.position.z); 
		 agent.destination = dest;
		transform.position = dest;
		positionThrown = Vector3.zero;
		lapsThrown = 0;
	}
	
	 void Update()  {
		if(lapsThrown > 0)
		{
			if(lapsThrown > 2)
				lapsThrown = 2;
			lapsThrown-=Time.deltaTime;
			if(lapsThrown <= 0)
			{
				lapsThrown = 0;
			}
			// The factor (2 - lapsThrown)/2 rises from 0 to 1 as the throw timer runs out; with
			// 1.5 seconds left, the goal moves a quarter of its remaining way toward
			// positionThrown.
			goal.position = Vector3.Lerp(goal.position, positionThrown, (2 - lapsThrown)/2f);
		}
		if(oldPos != goal.position)
		{
			agent.destination = oldPos = new Vector3(goal.position.x, whatthe,goal.position.z); 
		}
	}

}
