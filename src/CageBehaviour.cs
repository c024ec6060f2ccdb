using UnityEngine;

public class CageBehaviour : MonoBehaviour {
	public GameObject door; // porta della gabbia
	public ParticleSystem explosion; // esplosione
	public CageMonster monster;
	private bool cageBroken;
	/// <summary>
	/// Static and shared by every cage. Once one cage opens, no other can break until
	/// CageMonster.killed or a reset clears it.
	/// </summary>
	private static bool isAlreadyOpen=false; // questa gabbia è già aperta
	// Use this for initialization
	void Start () {
		explosion.Stop();isAlreadyOpen=false;
	}

	// resetta stato oggetto
	void resetObjectState(){
		cageBroken=false;isAlreadyOpen=false;
		door.SetActive(true);explosion.Stop();
	}
	
	// cambia se è aperto o meno
	public void setAlreadyOpen(bool open){
		isAlreadyOpen=open;
	}
	
	void OnTriggerEnter(Collider coll){
		if(cageBroken || isAlreadyOpen){return;}
		// Only colliders on layer 13 break the cage.
		if(coll.gameObject.layer==13){
			// Pitch varies between 0.9 and 1.1.
			audio.pitch=Random.value/5+0.9f;audio.Play();
			door.SetActive(false);explosion.Play();Boss2Behaviour.brokeCage();
			isAlreadyOpen=true;
			monster.attackBoss(gameObject);
			cageBroken=true;
		}
	}
}
