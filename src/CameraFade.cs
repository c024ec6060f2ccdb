using UnityEngine;

public class CameraFade : MonoBehaviour {
private CharacterMotor CM; // motor del player
private bool alreadyDone; // già eseguito
private GUITexture fadeTex; // fade texture
private Color fadeColor; // colore fade
private float alphaCol=0; // alpha value
private bool isFading;
	private float stepDiff=0; // difference step
	private bool firstTime=true; // first time blending all'inizio
	private bool isCM=true; // ha character motor
	
	// Use this for initialization
	void Start () {
		if(isCM){CM=GameObject.FindWithTag("Player").GetComponent<CharacterMotor>();}
	}
		/// <summary>
		/// Found in Awake, so OnEnable and Start already have the texture. Needs an object named
		/// "FadeTexture".
		/// </summary>
		void Awake(){fadeTex=GameObject.Find("FadeTexture").guiTexture;}
		// setta alreadyDone
		public void setAlreadyDone(bool set){alreadyDone=set;}
		
		// setta fading da characteristics passata in sec
		public void setFading(float fade,Color fCol,float TFRDiff=1){	
			fadeColor=fCol;
			alphaCol=fadeTex.color.a;
			// Per-frame alpha step. Fading 0.5 to 0 over 3.5 s at targetFrameRate 30 gives
			// 0.5/3.5/30*2 ≈ 0.0095 per frame: about 53 frames, half the given time.
			stepDiff=(alphaCol-fadeColor.a)/fade/(Application.targetFrameRate/TFRDiff)*2;
			isFading=true;fadeTex.enabled=true;
		}
		
		void OnEnable(){
			if(fadeTex && fadeColor.a!=0){fadeTex.enabled=true;}
		}
		
		void OnDisable(){
			if(fadeTex){fadeTex.enabled=false;}
		}
		
		// late update
		void LateUpdate(){
			// Near-transparent fades are hidden outright; Update repeats the same check.
			if(fadeTex.color.a<0.05f){fadeTex.enabled=false;}
			else fadeTex.enabled=true;
		}
		
	// Update is called once per frame
	void Update () {
		// quando arriva in blending a problemi (perchè si trova dallo zero in poi)
		if(fadeTex.color.a<0.05f){fadeTex.enabled=false;
			
		}
		else fadeTex.enabled=true;
		// fade out
		if(isCM && CM.doFadeOut() && !alreadyDone){
			// On the player's death, fades from clear to half black over 2 s, once until
			// alreadyDone is reset.
			fadeTex.color=new Color(0,0,0,0);
			setFading(2,new Color(0,0,0,0.5f));alreadyDone=true;
		}
		
		// fading all'inizio
		if(firstTime){firstTime=false;
			fadeTex.color = new Color(0,0,0,0.5f);
			setFading(3.5f,new Color(0,0,0,0));}
		// fade raggiunto
		if(isFading){
			alphaCol-=stepDiff;
			fadeTex.color=new Color	(0,0,0,alphaCol);
			// Snaps to the exact target colour once within 0.05 of it.
			if(Mathf.Abs(alphaCol-fadeColor.a)<0.05f){
				fadeTex.color=fadeColor;
				isFading=false;
			}
			
		}
	}
	
	// resetta stato oggetto
	public void resetObjectState(){firstTime=true;alreadyDone=false;}
}
