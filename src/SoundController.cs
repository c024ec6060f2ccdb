/*
 * Plays the game's sound effects and applies the player's mute settings at start. Callers queue
 * requests through breakingCrateSound and CollectNote, and Update plays them on later frames, so
 * several requests in one frame turn into a few overlapping sounds rather than one sound per
 * request. Crate sounds come from pools of cloned AudioSources made in Start, so
 * breakingCrateSound must not be played from before Start has filled them. Note pickups replay the
 * coin clip on soundMaster1 with a pitch that cycles through three steps.
 */
using UnityEngine;

public class SoundController : MonoBehaviour {

	public AudioSource soundMaster1; 

	private const int maxDCSounds = 6;
	private const int maxNCSounds = 5;

	private int currentMaster = 1;

	/// <summary>
	/// Each pool has one more source than its constant (7 and 6), because breakingCrateSound lets a
	/// counter reach the constant plus one, and Update uses the counter minus one as an index.
	/// </summary>
	private AudioSource[] DCSounds = new AudioSource[maxDCSounds+1];
	private AudioSource[] NCSounds = new AudioSource[maxNCSounds+1];
	/// <summary>
	/// Holds pitch codes 1 to 3 as a stack of up to 10 entries; currentSound is both the number
	/// queued and the next free index.
	/// </summary>
	private int[] noteSoundQueue;
	private int currentSound;

	public AudioClip coin;
	public AudioSource breakCrate;
	public AudioSource breakDeadCrate;
	private int amountDCSounds;
	private int amountNCSounds;

	private bool isVinylMode;
	private VinylMode VM;
	
	// Use this for initialization
	void Start () {
		if(GameObject.Find("VinylMode")) {
			VM = GameObject.Find("VinylMode").GetComponent<VinylMode>();
		}
		// A stored gameMode of 2 marks vinyl mode; when nothing is stored the default of 1 means
		// normal mode.
		isVinylMode = PlayerPrefs.GetInt("gameMode", 1) == 2;

		noteSoundQueue = new int[10];
		if(breakDeadCrate){
			breakDeadCrate.volume = 0.95f;
			// Each clone is its own AudioSource, so several crate breaks can sound at once with
			// different pitches.
			for(int j=0; j < DCSounds.Length; j++) {
				DCSounds[j] = (AudioSource)Instantiate(breakDeadCrate);
			}
		}
		if(breakCrate){
			breakCrate.volume = 0.55f;
			for(int j=0; j < NCSounds.Length; j++) {
				NCSounds[j] = (AudioSource)Instantiate(breakCrate);
			}
		}
		if(soundMaster1) {
			soundMaster1.volume = 0.4f;
		}
		// Muting runs after the pools are cloned, so the clones are found and muted too.
		if(PlayerPrefs.GetInt("effectsMute", 0) == 1) {
			disableAllSoundEffects();
		}
		if(PlayerPrefs.GetInt("musicMute", 0) == 1) {
			disableAudioTheme();
		}
	}

	public void disableAudioTheme() {
		GameObject audioTheme = GameObject.Find("AudioTheme");
		GameObject magicModeObj = GameObject.Find("MagicMode");
		if(audioTheme) {
			audioTheme.audio.enabled = false;
			audioTheme.audio.Stop();
		}
		if(magicModeObj) {
			magicModeObj.audio.enabled = false;
			magicModeObj.audio.Stop();
		}
	}

	public void enableAudioTheme() {
		GameObject audioTheme = GameObject.Find("AudioTheme");
		GameObject magicModeObj = GameObject.Find("MagicMode");
		// VM is only read in vinyl mode.
		if(audioTheme && (!isVinylMode || VM.useOriginal)) {
			audioTheme.audio.enabled = true;
			audioTheme.audio.Play();
		}
		if(magicModeObj) {
			magicModeObj.audio.enabled = true;
			if(isVinylMode && !VM.useOriginal) {
				magicModeObj.audio.Play();
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		int total = 0;
		while(amountDCSounds > 0 && total < maxNCSounds) {
			// Random.value lies in 0 to 1, so each sound gets a pitch from 1.0 to 1.5.
			DCSounds[--amountDCSounds].pitch = (Random.value/2) + 1.0f;
			DCSounds[amountDCSounds].Play();
			total++;
		}
		total = 0;
		while(amountNCSounds > 0 && total < 3) {
			NCSounds[--amountNCSounds].pitch = (Random.value/2) + 1.0f;
			NCSounds[amountNCSounds].Play();
			total++;
		}
		total = 0;
		// Dead-crate requests beyond the per-frame cap are halved rather than dropped: with 7
		// queued, 5 play, 2 remain, and 1 is left for the next frame.
		if(amountDCSounds > 0) {
			amountDCSounds = (amountDCSounds/2);
		}
		// Normal-crate requests beyond 3 in a frame are discarded.
		amountNCSounds = 0;
		// Only one coin plays per frame, taken from the top of the stack, so three notes queued as
		// codes 1, 2, 3 play at pitches 1.2, 1.0, 0.8 over three frames.
		if(currentSound > 0) {
			switch(noteSoundQueue[currentSound-1]) {
				case 1: soundMaster1.pitch = 0.8f; break;
				case 2: soundMaster1.pitch = 1.0f; break;
				case 3: soundMaster1.pitch = 1.2f; break;
			}
			soundMaster1.PlayOneShot(coin);
			currentSound--;
		}
	}
	public void breakingCrateSound(int objectType) {
		switch(objectType) {
			// Counts stop growing once they pass the pool size constant; type 1 uses the
			// dead-crate pool and types 2 to 5 share the normal pool.
			case 1:	if(amountDCSounds > maxDCSounds){return;} amountDCSounds++; break;
			case 2: if(amountNCSounds > maxNCSounds){return;} amountNCSounds++; break;
			case 3: if(amountNCSounds > maxNCSounds){return;} amountNCSounds++; break;
			case 4: if(amountNCSounds > maxNCSounds){return;} amountNCSounds++; break;
			case 5: if(amountNCSounds > maxNCSounds){return;} amountNCSounds++; break;
			default: Debug.Log("Object type is invalid!"); break;
		}
	}

	public void CollectNote() {
		// With 10 entries already queued, further notes are ignored and play no sound.
		if(currentSound > 9) {
			return;
		}
		// currentMaster cycles 1, 2, 3, 1, so consecutive notes rise in pitch in steps of three.
		switch(currentMaster) {
			case 1: noteSoundQueue[currentSound] = 1; currentMaster++; break;
			case 2: noteSoundQueue[currentSound] = 2; currentMaster++; break;
			case 3: noteSoundQueue[currentSound] = 3; currentMaster = 1; break;
		}
		currentSound++;
	}

	public void enableAllSoundEffects() {
		AudioSource[] sounds = (AudioSource[])FindObjectsOfType(typeof(AudioSource));
		for(int i=0; i < sounds.Length; i++) {
			sounds[i].mute = false;
		}
	}
	public void disableAllSoundEffects() {
		// Mutes every AudioSource found, including the pooled clones and the theme; the theme is
		// then unmuted again below.
		AudioSource[] sounds = (AudioSource[])FindObjectsOfType(typeof(AudioSource));
		for(int i=0; i < sounds.Length; i++) {
			sounds[i].mute = true;
		}
		//Exception, the theme music is not muted here
		GameObject audioTheme = GameObject.Find("AudioTheme");
		if(audioTheme) {
			audioTheme.audio.mute = false;
		}
	}
}
