using UnityEngine;

/// <summary>
/// State machine run from LateUpdate: 0 idle, 1-3 melee attack, 4 and 7-9 raise and drop crates, 11
/// run at the player, 12 return to base, back to 0. States 5 and 6 do nothing; 13 is dying.
/// </summary>
public class Boss2Behaviour : MonoBehaviour {
	private int currentState; // stato corrente
	public int lives=3;
	
	private float totalTime; // tempo corrente
	private GameObject player; // player reference
	private SpurtBehaviour spurt; // spurt reference
	public int stickHit; // numero di volte che l'ho colpito
	private static bool hasBrokenCage=false; // ha rotto la gabbia

	private bool killingMonster; // sta uccidendo il mostro
	private bool notPlaying=true; // non sta suonando nessun suono
	private GameObject monsterToKill; // mostro da uccidere
	private bool alreadyKilledMonster; // già ucciso il mostro
	
	public GameObject[] deadCrates; // morti 
	private int currentFalling; // morto corrente
	private float runningTime=10; // tempo di corsa
	
	private Transform myParent; // mio parent
	private Vector3 origPos; // posizione originale
	private float waitIdleExtra; // extra attesa
	private float waitFallingExtra; // extra attesa
	public AudioSource[] voices; // voci con i suoni
	private bool hasPlayedVoiceA;
	private bool hasPlayedVoiceB;

	public bool shouldWaitOnCutscene; // deve aspettare la cutscene per cominciare 
	private float extraCrates=0; // extra crates per difficoltà extra
	// Use this for initialization
	void Start () {
		animation["idle"].wrapMode=WrapMode.Loop;
		animation["castspell"].wrapMode=WrapMode.Once;
		animation["castspell"].normalizedSpeed=0.1f;
		animation["jumpattack"].wrapMode=WrapMode.Loop;
		animation["run"].wrapMode=WrapMode.Loop;
		animation["meleeattack01"].wrapMode=WrapMode.Once;
		animation["die"].wrapMode=WrapMode.Once;
		animation["meleeattack01"].normalizedSpeed=0.8f;
		animation["meleeattack01"].layer=1;
		animation["idle"].layer=0;
		animation.Play("idle");
		player=GameObject.FindWithTag("Player");
		spurt=GameObject.Find("Spurt").GetComponent<SpurtBehaviour>();
		myParent=transform.parent;
		origPos=transform.position;
		//playMode=0 veloce, 1 medio, 2 lento
		if(PlayerPrefs.GetInt("playMode",0)==2){extraCrates=4;runningTime=7.5f;} // diff exta
		// On playMode 2 the last 4 crates are skipped here and in every crate loop below. With
		// fewer than 4 crates, none are initialised.
		for(int i=0;i<deadCrates.Length-extraCrates;i++){
			deadCrates[i].GetComponent<DeadCrateBoss2>().init(transform);
		}
	}
		/// <summary>
		/// Index is 1-based, so playVoice(1) plays voices[0]. voices needs at least 18 entries. The
		/// call is dropped while any voice is playing.
		/// </summary>
		void playVoice(int index){
			if(!isSomeVoicePlaying()){
			voices[index-1].Play();
			}
		}
		
		// sono riprodotte le voci?
		bool isSomeVoicePlaying(){
			for (int i=0;i<voices.Length;i++){
				if(voices[i].isPlaying) return true;
			}
			return false;
		}
		
		// ha rotto la gabbia
		public static void brokeCage(){
			hasBrokenCage=true;
		}
		
		// stop voce
		void stopVoice(int index){
			voices[index-1].Stop();
		}
		// fai preparare i mostri a cadere
		void prepareToFallAll(){
				for(int i=0;i<deadCrates.Length-extraCrates;i++){
			deadCrates[i].GetComponent<DeadCrateBoss2>().prepareToFall();
		}
		}
		// fai cadere un mostro alla volta a centro della scena
		void startFalling(){
				totalTime+=Time.deltaTime;
			// waitFallingExtra grows by 0.2 per killed monster: 0.8 s between crates, then 0.6,
			// 0.4, 0.2. After four kills a crate drops every frame.
			if(totalTime>0.8f-waitFallingExtra){
				deadCrates[currentFalling].GetComponent<DeadCrateBoss2>().letFalling();
				totalTime=0;currentFalling++;
				// After the last crate the boss goes straight to running (11), skipping state 10.
				if(currentFalling>=deadCrates.Length-extraCrates){currentState=11;
					// Each test draws a new random value, so voice 1 has a 20% chance, voice 9 has
					// 0.8*0.2 = 16%, and so on; often no voice plays.
					if(Random.value<0.2f){playVoice(1);
					}else if(Random.value<0.2f){
						playVoice(9);}
					else if(Random.value<0.15f){
						playVoice(15);
					}else if(Random.value<0.15f){
						playVoice(18);
					}
					currentFalling=0;
				}
			}
		}
		
		/// <summary>
		/// Full reset: lives and the per-kill speed-ups go back to their starting values. resetBoss
		/// keeps them.
		/// </summary>
		void resetObjectState(){
			lives=3;
			waitIdleExtra=0;
			waitFallingExtra=0;
			resetBoss();
		}
		// riporta il boss alla posizione originale
		void resetBoss(){
			alreadyKilledMonster=false;
			notPlaying=true;
			killingMonster=false;
			transform.parent=myParent;
			transform.position=origPos;
			transform.localRotation=Quaternion.identity;
			animation.Play("idle",PlayMode.StopAll);
			stickHit=0;
			totalTime=0;
			currentState=0;
			currentFalling=0;
		}
		
		// comincia con il lavoro
		public void startWork(){
			shouldWaitOnCutscene=false;
		}
	// Update is called once per frame
	void LateUpdate () {
		if(shouldWaitOnCutscene){return;}
		// Handled before the switch. After 1.5 s the boss is retagged, its collider grows to
		// radius 20 and this script disables itself. monsterToKill is set by the killMonster call
		// that follows decreaseLife.
		if(currentState==13){ // sto morendo
			totalTime+=Time.deltaTime;monsterToKill.GetComponent<CageMonster>().happy();
			if(totalTime>1.5f){gameObject.tag="Crystal";GetComponent<SphereCollider>().radius=20;enabled=false;}
			return;
		}
		Vector3 temp;
		switch(currentState){
			// idle attesa
			case 0:
				totalTime+=Time.deltaTime;
				 // waitIdleExtra grows by 0.3 per kill: 2.5 s idle, then 2.2, then 1.9.
				 if(totalTime>2.5f-waitIdleExtra){currentState=1;
					 totalTime=0;	}
				lookAtPlayer();
				break;
			
			// attacca il player
			case 1:
				
				if(Random.value<0.2f){playVoice(13);}
				else if(Random.value<0.2f){playVoice(14);}
				else if(Random.value<0.2f){playVoice(16);}
				animation.CrossFade("meleeattack01",0.3f,PlayMode.StopAll);
				currentState=2;totalTime=0;
				lookAtPlayer();
				break;
			
			// mentre attacca
			case 2:
				// The spurt fires at 46% of the swing, then state 3 runs on the next frame.
				if(animation["meleeattack01"].normalizedTime>0.46f){
					temp=transform.position+transform.forward*10;
					spurt.startSpurting(temp , transform.position+transform.forward*1,3.7f);
					currentState=3;}
				break;
			
			// dopo che ha attaccato
			case 3:
				stickHit++;
				animation.CrossFade("idle",0.3f);
				// stickHit > 3, so every fourth melee attack switches to the crate phase.
				if(stickHit>3){currentState=4;
					animation.CrossFade("castspell",0.3f);stickHit=0;}
				else currentState=0;
				break;
			
			// raisa gabbie
			case 4:
				// fai uscire la gabbia
				doRaiseCrates();
				totalTime=0;
				hasPlayedVoiceA=false;
				currentState=7;totalTime=0;
				break;
			
			// cast spell (non usato ormai)
			case 5:
			
			break;
			
			// il player è a contatto con il boss
			case 6:
			break;
		
			// attesa di minirendere le gabbie ben dritte
			case 7:
			
				totalTime+=Time.deltaTime;
				if(totalTime>1 && !hasPlayedVoiceA){ // suono niente di speciale
					if(Random.value<0.2f){playVoice(17);
					}else if(Random.value<0.2f){
						playVoice(3);}
					hasPlayedVoiceA=true;
				}
				if(totalTime>3.5f){ // attendo che le gabbie siano dritte e poi vado su in jump
					// After 3.5 s this raises the crate rotation speed once per frame until it
					// passes 5, then jumps.
					if(DeadCrateBoss2.getExtraSpeedRot()>5){
						prepareToFallAll();
						animation.CrossFade("jumpattack",0.3f);
					animation.CrossFadeQueued("idle",0.3f);
					currentState=8;
					hasPlayedVoiceA=false;
					}else{
						DeadCrateBoss2.increaseExtraSpeedRot();
					}
				}
			break;
			
			// jump attack
			case 8:
			
				// Waits until the crates report they are falling; the first crate is released in
				// this same frame.
				if(DeadCrateBoss2.getFallingDown()){startFalling();
					lookAtPlayer();
					if(Random.value<0.2f){
						playVoice(4);
					}
					else if(Random.value<0.2f){
						playVoice(11);}
					else if(Random.value<0.2f){
						playVoice(12);
					}
				
					currentState=9;}
			
			break;
			
			// cadute le gabbie
			case 9:
				startFalling();
				lookAtPlayer();
			break;
			
			// puoi correre
			case 10:
			
				animation.CrossFade("jumpattack",0.3f);lookAtPlayer();
				totalTime=0;
				if(Random.value<0.2f){
					playVoice(18);
				}else if(Random.value<0.2f){
					playVoice(17);
				}else if(Random.value<0.2f){
					playVoice(9);
				}else if(Random.value<0.2f){
					playVoice(1);
				}
				currentState=11;
			break;
			
			// corri
			case 11:
				animation.CrossFade("run",0.3f);
				// Moves toward the player at 1.3 units/s in the horizontal plane only. Unparenting
				// keeps the base's rotation from turning the run.
				temp=(transform.position-player.transform.position).normalized*1.3f;
				temp.y=0;
				transform.position-=temp*Time.deltaTime;
				transform.parent=null;transform.LookAt(new Vector3(player.transform.position.x,transform.position.y,player.transform.position.z));
				totalTime+=Time.deltaTime;
				// runningTime is 10 s, or 7.5 s on playMode 2.
				if(totalTime>runningTime){
					transform.parent=myParent;currentState=12;
				}
			break;
			
			// ritorna alla base
			case 12:
				// Walks back at 1.5 units/s and snaps onto the base once within 0.3 units.
				Vector3 temp2=(transform.position-transform.parent.position).normalized*1.5f;
				temp2.y=0;
				transform.position-=temp2*Time.deltaTime;
				lookAtMiddle();
				if(Vector3.Distance(transform.position,transform.parent.position)<0.3f){
					transform.position=new Vector3(transform.parent.position.x,transform.position.y,transform.parent.position.z);
					resetBoss();currentState=0;animation.CrossFade("idle",0.3f);
					transform.localRotation=Quaternion.identity;
				}
			break;
	}
	
	// Runs alongside whatever switch state is active. The boss turns toward the monster and
	// attacks once after 0.7 s (notPlaying guards this). It kills at 50% of the swing. When the
	// animation ends, it speeds up and returns to the crate phase.
	if(killingMonster){
			Vector3 tPos=monsterToKill.transform.position;
			tPos.y=transform.parent.position.y;
			Quaternion targetRot=Quaternion.LookRotation(tPos-transform.parent.position);
					transform.parent.rotation=Quaternion.Slerp(transform.parent.rotation,targetRot,Time.deltaTime*3);
			totalTime+=Time.deltaTime;
			if(totalTime>0.7f && notPlaying){
				if(Random.value<0.25f){playVoice(8);}
					else if(Random.value<0.25f){
						playVoice(10);}
					else if(Random.value<0.20f){
						playVoice(7);
					}else if(Random.value<0.3f){
						playVoice(6);
					}
				notPlaying=false;
				animation.CrossFade("meleeattack01",0.2f,PlayMode.StopAll);
			}
			if(animation["meleeattack01"].normalizedTime>0.5f && !alreadyKilledMonster){alreadyKilledMonster=true;
				monsterToKill.GetComponent<CageMonster>().killed();}
			if(!animation.isPlaying && !notPlaying){waitFallingExtra+=0.2f;
				waitIdleExtra+=0.3f;
				currentState=4;animation.CrossFade("castspell",0.3f);stickHit=0;	totalTime=0;
			killingMonster=false;
			}
		}
	}
	
		// fai uscire tutte le gabbie
		void doRaiseCrates(){
			for(int i=0;i<deadCrates.Length-extraCrates;i++){
				deadCrates[i].GetComponent<DeadCrateBoss2>().resetObjectState();deadCrates[i].GetComponent<DeadCrateBoss2>().goToBoss();
			}
		}
		
		// guarda il player
		void lookAtPlayer(){
			Vector3 tPos=player.transform.position;
			tPos.y=transform.parent.position.y;
			Quaternion targetRot=Quaternion.LookRotation(tPos-transform.parent.position);
					transform.parent.rotation=Quaternion.Slerp(transform.parent.rotation,targetRot,Time.deltaTime*2);
		}
		
		// guarda il centro
		void lookAtMiddle(){
			Vector3 tPos=myParent.transform.position;
			tPos.y=transform.parent.position.y;
			Quaternion targetRot=Quaternion.LookRotation(tPos-transform.position);
					transform.rotation=Quaternion.Slerp(transform.rotation,targetRot,Time.deltaTime*2);
		}
		
		// vite rimaste
		public int getLives(){
			return lives;
		}

		// il boss viene colpito
		public void decreaseLife(){
			lives--;
			// Only the call that brings lives to exactly 0 starts dying. Layer 0 and a trigger
			// collider stop it from blocking.
			if(lives==0){
				currentState=13;
				animation.CrossFade("die",0.2f,PlayMode.StopAll);
				gameObject.layer=0;collider.isTrigger=true;
			}
		}
		
		// boss was hit
		public void isHit(){
			// Drops every crate at once and cuts voices 17 and 3. State 5 is left only through the
			// kill sequence, which sets state 4.
			for(int i=0;i<deadCrates.Length-extraCrates;i++){
				deadCrates[i].GetComponent<DeadCrateBoss2>().letDirectFalling();
			}
			stopVoice(17);
			stopVoice(3);
			animation.CrossFade("takedamage",0.3f,PlayMode.StopAll);
			animation.CrossFadeQueued("idle",0.3f);
			currentState=5;
			totalTime=0;
		}
		public void killMonster(GameObject monster){
			killingMonster=true;
			monsterToKill=monster;
		}
		/// <summary>
		/// State 6 has no exit in the switch; the kill sequence or a reset moves the boss out of
		/// it.
		/// </summary>
		void OnTriggerStay(Collider coll){
			if(coll.gameObject.CompareTag("Player")){ // se player tocca il boss
				if(currentState!=13){
					currentState=6;animation.CrossFade("meleeattack01",0.2f);
				}
			}
		}
}
