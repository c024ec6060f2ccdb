/*
 * When the useOwnLevel preference is nonzero, the scene's level is replaced with one read from
 * savedLevel.dat in the persistent data path; otherwise the object holding this component destroys
 * itself. Awake first destroys objects with crate and enemy tags, then deserializes records one
 * after another. Each record's type picks a prefab to instantiate at the stored position and
 * rotation, or moves the player. The formatter's binder resolves type names only within the
 * assembly that holds SandboxEditor.generalObject.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class OwnLevelLoader : MonoBehaviour {

	public GameObject noteCrateObj;
	public GameObject deadCrateObj;
	public GameObject magicCrateObj;
	public GameObject metalCrateObj;
	public GameObject CPCrateObj;
	public GameObject flowerObj;

	sealed class LevelBinder : SerializationBinder {
		public override System.Type BindToType(string assemblyName, string typeName){
			// The assembly name is ignored, and a type name not found in that one assembly throws,
			// which aborts deserialization.
			System.Type t = typeof(SandboxEditor.generalObject).Assembly.GetType(typeName);
			if(t == null){
				throw new SerializationException("Type not allowed: "+typeName);
			}
			return t;
		}
	}

	void Awake () {
		 
		// A missing key reads as 0, so the scene keeps its built-in level.
		if(PlayerPrefs.GetInt("useOwnLevel",0)==0){
			Destroy(this.gameObject);
			return;
		}
		// Deletion runs before loading so that the tag scans cannot catch the newly instantiated
		// crates.
		deleteAllCrates();
		deleteRestOfObjects();
		loadOwnObjects();
		Debug.Log("Level loaded!");
	}

	public void loadOwnObjects(){
		GameObject allDeadCrates = GameObject.Find("AllDeadCrates");
		FileStream file = new FileStream(Application.persistentDataPath+"/savedLevel.dat",FileMode.Open);
		BinaryFormatter bf = new BinaryFormatter();
		bf.Binder = new LevelBinder();

		// Records are read until one with type -2; a file without that marker throws at end of
		// stream, and the file is closed either way.
		try{
			while(true){
				SandboxEditor.generalObject s = (SandboxEditor.generalObject)bf.Deserialize(file);
				if(s.type ==-2){
					break;
				}

				Quaternion rotation = new Quaternion(s.rotation.x,s.rotation.y,s.rotation.z,s.rotation.w);
				Vector3 position = new Vector3(s.position.x,s.position.y,s.position.z);

				switch(s.type){
					case 1:
						Instantiate(noteCrateObj,position,rotation);
						break;
					case 2:
						GameObject go = Instantiate(deadCrateObj,position,rotation) as GameObject;
						// Dead crates are grouped under the scene object named AllDeadCrates,
						// which must exist for this line to work.
						go.transform.parent = allDeadCrates.transform;
						break;
					case 3:
						Instantiate(CPCrateObj,position,rotation);
						break;
					case 4:
						Instantiate(metalCrateObj,position,rotation);
						break;
					case 5:
						Instantiate(magicCrateObj,position,rotation);
						break;
					case 6:
						GameObject player = GameObject.FindWithTag("Player");
						// Type 6 only moves the player, and the stored rotation is not applied.
						player.transform.position = position;
						break;
					case 7:
						Instantiate(flowerObj,position,rotation);
						break;
					default:
						// The record is skipped and reading continues with the next one.
						Debug.LogError("Unknown type!");
						break;
				}
			}
		}finally{
			file.Close();
		}
	}

	void deleteAllCrates(){
		GameObject[] objects = (GameObject[])GameObject.FindObjectsOfType(typeof(GameObject));
		for(int i=0;i<objects.Length;i++){
			if(objects[i].CompareTag("Crates") || objects[i].CompareTag("DeadCrate") || objects[i].CompareTag("CPCrate") ||
				objects[i].CompareTag("MetalCrate") || objects[i].CompareTag("MagicCrate")){
				Destroy(objects[i]);
			}
		}
	}

	void deleteRestOfObjects(){
		GameObject[] objects = (GameObject[])GameObject.FindObjectsOfType(typeof(GameObject));
		for(int i=0;i<objects.Length;i++){
			if(objects[i].gameObject.CompareTag("EnemyFlower") || objects[i].gameObject.CompareTag("EnemyMage")){ 
				Destroy(objects[i]);
			}
		}
	}

}
