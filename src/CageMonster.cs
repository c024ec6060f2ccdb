using UnityEngine;

public class CageMonster : MonoBehaviour {
  private int[] randValues; // something during idle
  private int currIndex; // current index atm
  private float totalTime; // tempo corrente
  private bool isAttacking; // is attacking
  private Vector3 moveVect; // dove muoversi
  private Vector3 totalMoveBack=Vector3.zero; // distanza percorsa indietro
  public Transform boss; // boss transform
  private bool isWaiting; // sto aspettando
  private bool isLaughing; // sto ridendo
  private bool lastEnding; // questo è l'ultimo finale
  private GameObject ParticleSmoke; // particle smoke
  private float totalDead; // tempo per morire
  private bool isDead; // sto morendo
  private Vector3 origPos; // posizione originale
  private GameObject myCage; // mia gabbia
	// Use this for initialization
	void Start () {
		// Six values, so the idle cycle below has six steps. Step 5 has no case and keeps the
		// previous animation.
		randValues=new int[6];
		for(int i=0;i<randValues.Length;i++){
			randValues[i]=(int)Mathf.Round(Random.value*4);
		}
		// Heads toward the boss at 3 units/s. The direction is fixed here and does not follow the
		// boss later.
		moveVect=-(transform.position-boss.position).normalized*3;
		ParticleSmoke=getChildNum(transform,"ParticleSmoke").gameObject;
		ParticleSmoke.SetActive(false);
		origPos=transform.position;
	}
				// prendi un child da un root
			public Transform getChildNum(Transform root, string nameX){
    for( int i = 0; i < root.childCount; i++ ){
        if( string.Compare(root.GetChild(i).name, nameX) == 0 ){
            return root.GetChild(i);
        }
    }
    Debug.LogError( "GetChildNum: Child '" + nameX + "' not found." );
    return null;
}
		// felice happy
		public void happy(){animation.CrossFade("Boss1_dizzy",0.3f,PlayMode.StopAll);enabled=false;}
		// resetta stato oggetto
		public void resetObjectState(){
			isDead=false;lastEnding=false;isLaughing=false;
			totalMoveBack=Vector3.zero;
			totalDead=0;isWaiting=false;
				isAttacking=false;currIndex=0;
			totalTime=0;
			transform.position=origPos;
			enabled=true;
		}
	// Update is called once per frame
	void Update () {
		// sto morendo
		if(isDead){
			totalDead+=Time.deltaTime;
			// The smoke is unparented so it stays in place when the monster is moved away at 3.5
			// s.
			if(totalDead>1.5f){ParticleSmoke.transform.parent=null;
				ParticleSmoke.SetActive(true);
			}
			if(totalDead>3.5f){ // fine dell'animazione di morte
				enabled=false;transform.position=new Vector3(-10,-10,-10);}
		}
		
		// The death timer above still runs after lastEnding.
		if(lastEnding){return;}
		// sta ridendo
		if(isLaughing){totalTime+=Time.deltaTime;
			// One second of laughing, then the boss is told again; lastEnding stops repeated
			// calls.
			if(totalTime>1){ // uccidilo
			boss.GetComponent<Boss2Behaviour>().killMonster(gameObject);lastEnding=true;}
				return;
		}
		
		// sto aspettando
		if(isWaiting){
			// Backs off at half speed, 1.5 units/s, until 0.7 units away: about 0.47 s.
			Vector3 moveDist=moveVect/2*Time.deltaTime;
			totalMoveBack+=moveDist;
			animation.CrossFadeQueued("Boss1_groundSmash",0.2f);
			transform.position-=moveDist;
			if(totalMoveBack.magnitude>0.7f){
				isLaughing=true;totalTime=0;
				animation.CrossFade("Boss1_laugh",0.3f);
				// Each monster that reaches the boss costs it exactly one life, since this branch
				// ends in laughing.
				boss.GetComponent<Boss2Behaviour>().decreaseLife();
				boss.GetComponent<Boss2Behaviour>().killMonster(gameObject);
			}
			return;
		}
		// se sto attaccando il boss!
		if(isAttacking){
			// Within 0.8 units the bite lands. isWaiting returns early on later frames, so isHit
			// runs once.
			if(Vector3.Distance(transform.position,boss.position)<0.8f){ // colpito il boss o mano, CHOMP
				
				animation.CrossFade("Boss1_chomp",0.3f);isWaiting=true; // è ancora colpito
					boss.GetComponent<Boss2Behaviour>().isHit();
					}else{
			transform.position+=moveVect*Time.deltaTime;
			}
		}else{
			// stai aspettando per l'animazione
			totalTime+=Time.deltaTime;
			// Every 5 s the next idle animation in the cycle starts.
			if(totalTime>5){ 
				switch(currIndex){
					case 0: animation.CrossFade("Boss1_spinAttack");break;
					case 1: animation.CrossFade("Boss1_idle");break;
					case 2: animation.CrossFade("Boss1_chomp");break;
					case 3: animation.CrossFade("Boss1_sleeping");break;
					case 4: animation.CrossFade("Boss1_dizzy");break;
				}
				currIndex++;if(currIndex>=randValues.Length){currIndex=0;}
				animation.wrapMode=WrapMode.Loop;
				totalTime=0;
			}
		}
	}
	// attacca il boss
	public void attackBoss(GameObject cage){
		myCage=cage;
		isAttacking=true;
		animation.CrossFade("Boss1_groundSmash",0.3f);
	}
	
	// sono stato ucciso dal boss
	public void killed(){
		// Clears the shared open flag so another cage can be broken.
		myCage.GetComponent<CageBehaviour>().setAlreadyOpen(false);
		animation.CrossFade("Boss1_die",0.2f,PlayMode.StopAll);
		animation.wrapMode=WrapMode.Once;
		isDead=true;
		totalDead=0;
	}
}
