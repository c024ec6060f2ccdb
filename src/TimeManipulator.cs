/*
 * Slows game time while the player stands in any of the assigned trigger boxes and eases it back
 * afterwards, bending the theme music's pitch and volume to match and playing a heartbeat sound.
 * Each box keeps its own saved time scale, pitch, volume and ramp timer in parallel arrays indexed
 * like triggerBoxes. On Level8 the orc's animation also counts as a trigger, and on Level2 a body
 * material's fader is set while slowed. A box can also set off an assigned exploding crate when it
 * is first entered.
 */
using UnityEngine;

public class TimeManipulator : MonoBehaviour {

	public TriggerBoxController[] triggerBoxes;
	/// <summary>
	/// Target time scale for boxes whose optionalValue is left unset.
	/// </summary>
	private float slowdownFactorSaved = 0.08f;
	private float[] savedTimeScales;
	private bool[] isBoxTriggered;
	private float[] totalDTimes;
	private bool[] isFirstTime;
	private AudioSource audioTheme;
	private AudioSource audioHeartbeat;
	private float heartbeatVolume;
	private float[] savedPitchs;
	private float[] savedVolumes;

	public GameObject explodingCrate;
	public bool[] explodeCrate;
	private PunchingHit PH;

	private OrcEnemyBehaviour orcEnemy1;
	private bool isLevel8;
	private bool isLevel2;
	private Renderer bukuMaterial;
	// Use this for initialization
	void Start () {
		// All per-box arrays share the length of triggerBoxes, so triggerBoxes must be assigned
		// before Start runs.
		isBoxTriggered = new bool[triggerBoxes.Length];
		totalDTimes = new float[triggerBoxes.Length];
		isFirstTime = new bool[triggerBoxes.Length];
		savedTimeScales = new float[triggerBoxes.Length];
		savedPitchs = new float[triggerBoxes.Length];
		savedVolumes = new float[triggerBoxes.Length];
		for(int i=0; i < isBoxTriggered.Length; i++) {
			isBoxTriggered[i] = false;
			totalDTimes[i] = 0f;
			isFirstTime[i] = false;
		}
		isLevel8 = (Application.loadedLevelName == "Level8Android");
		isLevel2 = (Application.loadedLevelName == "Level2Android");
		audioTheme = GameObject.Find("AudioTheme").audio;
		if(Application.loadedLevelName == "Level8Android") {
			orcEnemy1 = GameObject.Find("Orc").GetComponent<OrcEnemyBehaviour>();
			// With qualitySetting 1 or 2 on Level8, the whole slow motion effect is switched off
			// for that level.
			if(PlayerPrefs.GetInt("qualitySetting", 0) == 2 ||
			   PlayerPrefs.GetInt("qualitySetting", 0) == 1) {
				enabled = false;
			}
		}
		if(isLevel2) {
			bukuMaterial = GameObject.Find("SK_Body").renderer;
		}
		audioHeartbeat = GameObject.Find("AudioHeartbeat").audio;
		heartbeatVolume = audioHeartbeat.volume;
		PH = GameObject.Find("PunchingBounds").GetComponent<PunchingHit>();
	}
	
	// Update is called once per frame
	void Update () {
		// Each box's state is read into locals and written back at the end of the pass, so each
		// branch only touches the locals.
		for(int i=0; i < triggerBoxes.Length; i++) {
			TriggerBoxController box = triggerBoxes[i];
			bool isTriggered = isBoxTriggered[i];
			bool isFirst = isFirstTime[i];
			float totalDTime = totalDTimes[i];
			float savedTimeScale = savedTimeScales[i];
			float savedPitch = savedPitchs[i];
			float savedVolume = savedVolumes[i];
			// On Level8 every box counts as triggered while the orc plays an animation that is not
			// its fire punch.
			if(box.getTriggered() || (isLevel8 && orcEnemy1.getIsDoingAnim() && !orcEnemy1.getIsFirePunch())) {
				if(isLevel2) {
					bukuMaterial.sharedMaterial.SetFloat("_fader", 1);
				}
				if(!isTriggered) {
					savedTimeScale = Time.timeScale;
					totalDTime = 0;
					savedPitch = audioTheme.pitch;
					savedVolume = audioTheme.volume;
					// A box entered while another one keeps time slowed takes that box's saved
					// values, so leaving goes back to the state from before any slow motion.
					for(int j = 0; j < triggerBoxes.Length; j++) {
						if(j != i && isBoxTriggered[j]) {
							savedTimeScale = savedTimeScales[j];
							savedPitch = savedPitchs[j];
							savedVolume = savedVolumes[j];
						}
					}
					// The theme is turned down by a third of its volume when a box is entered; the
					// saved volume is put back once time returns to 1.
					audioTheme.volume /= 1.5f;
					isFirst = true;
					if(explodingCrate && explodeCrate[i]) {
						PH.hitDeadCrate(explodingCrate.collider);
						PH.doBreakDeadCrate(2500f, explodingCrate.collider, true);
					}
					audioHeartbeat.Play();
				}
				float slowdownFactor;
				if(box.hasOptionalValue()) {
					slowdownFactor = box.getOptionalValue();
				} else {
					slowdownFactor = slowdownFactorSaved;
				}
				isTriggered = true;
				totalDTime += Time.deltaTime;

				// The ramp finishes in 0.4 seconds: with a saved scale of 1 and factor 0.08, after
				// 0.2 seconds the lerp is halfway and time runs at 0.54.
				Time.timeScale = Mathf.Lerp(savedTimeScale, 
				                            slowdownFactor,
				                            totalDTime*2.5f);
				// Pitch follows the slowdown with a boost of 1.7 and a cap of 1: at 0.08 time
				// scale and a saved pitch of 1 the theme plays at 0.136.
				audioTheme.pitch = (Time.timeScale/savedTimeScale)*savedPitch*1.7f;
				if(audioTheme.pitch > 1f) {
					audioTheme.pitch = 1f;
				}
				// Physics steps shrink with the time scale so they stay at 0.02 of scaled time; at
				// 0.08 this is 0.0016.
				Time.fixedDeltaTime = 0.02f*Time.timeScale;
			} else {
				if(isTriggered) {
					// The ramp timer is cleared only on the first frame after leaving, so the
					// return ramp starts from zero.
					if(isFirst) {
						totalDTime = 0;
					}
					isFirst = false;

					float savedSlowdown;
					if(box.hasOptionalValue()) {
						savedSlowdown = box.getOptionalValue();
					} else {
						savedSlowdown = slowdownFactorSaved;
					}

					totalDTime += Time.deltaTime;
					// The return starts from the full slowdown value and reaches the saved scale
					// after 0.25 seconds.
					Time.timeScale = Mathf.Lerp(savedSlowdown, 
					                            savedTimeScale,
					                            totalDTime*4.0f);
					audioTheme.pitch = (Time.timeScale/savedTimeScale)*savedPitch*1.7f;
					// The heartbeat loses one unit of volume per second while time speeds back up.
					audioHeartbeat.volume -= Time.deltaTime;
					if(audioTheme.pitch > 1f) {
						audioTheme.pitch = 1f;
					}
					// At or above 1 the time scale snaps to exactly 1 and the saved volumes
					// return.
					if(Time.timeScale >= 1f) {
						audioTheme.volume = savedVolume;
						isTriggered = false;
						Time.timeScale = 1f;
						audioHeartbeat.Stop();
						audioHeartbeat.volume = heartbeatVolume;
					}
					Time.fixedDeltaTime = 0.02f*Time.timeScale;
				}
			}
			isFirstTime[i] = isFirst;
			totalDTimes[i] = totalDTime;
			isBoxTriggered[i] = isTriggered;
			savedTimeScales[i] = savedTimeScale;
			savedPitchs[i] = savedPitch;
			savedVolumes[i] = savedVolume;
		}
	}
}
