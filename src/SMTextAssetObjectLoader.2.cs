/*
 * Deserializes a TextAsset's raw bytes with BinaryFormatter into an object. A
 * SerializationException is logged and gives null; other exceptions reach the caller.
 */
using System;
using System.Security;
using System.Security.Permissions;
using System.Runtime;
using System.Runtime.Serialization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class SMTextAssetObjectLoader : MonoBehaviour {

	/*
	 * DECODES A TEXT FILE TO AN OBJECT
	 */
	public static System.Object LoadAsset(TextAsset assetData){
		try{
			BinaryFormatter bf = new BinaryFormatter ();
			Stream s = new MemoryStream(assetData.bytes);
			System.Object it = bf.Deserialize (s);
			return it;
		} catch(SerializationException e) {
			Debug.Log ("COULD NOT DESRIALIZE FILE. COULD BE OLD FILE FORMAT");
			Debug.Log (e.ToString());
		}
		return null;
	}
}
