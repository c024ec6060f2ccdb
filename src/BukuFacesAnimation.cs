using UnityEngine;

/// <summary>
/// Writes to sharedMaterial, so every renderer using that material shows the new face.
/// </summary>
public class BukuFacesAnimation : MonoBehaviour {

	public Texture2D angryFace; // texture con faccia arrabbiata
	private GameObject playerBody; // corpo del player
	public Texture2D sadFace; // texture con faccia triste
	public Texture2D defFace; // texture con faccia default
	private CharacterMotor CM; // referenza a character motor
	private bool alreadyDead; // già morto
	private int gameMode=1; // game mode currentemente in gioco

	// Use this for initialization
	void Start () {
		CM=GameObject.FindWithTag("Player").GetComponent<CharacterMotor>();
		playerBody=GameObject.Find("Player/SK_Body");
		gameMode=PlayerPrefs.GetInt("gameMode",1);
		// gameMode 2 starts with the angry face, any other value with the default face.
		if(gameMode==2){playerBody.renderer.sharedMaterial.SetTexture("_BaseTexture",angryFace);}
		else{playerBody.renderer.sharedMaterial.SetTexture("_BaseTexture",defFace);}
	}

	// Update is called once per frame
	void Update () {
	// alreadyDead makes the sad face apply once per death; resetObjectState clears it.
	if(CM.isPlayerDead() && !alreadyDead){
		 playerBody.renderer.sharedMaterial.SetTexture("_BaseTexture",sadFace);
		 alreadyDead=true;
	} 
	}
	
	// riporta la faccia del player allo stato iniziale
	void resetObjectState(){
		if(gameMode==2){playerBody.renderer.sharedMaterial.SetTexture("_BaseTexture",angryFace);}
	else{playerBody.renderer.sharedMaterial.SetTexture("_BaseTexture",defFace);}
		alreadyDead=false;
	}
}
