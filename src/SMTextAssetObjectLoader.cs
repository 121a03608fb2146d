/*
 * Deserializes a TextAsset's bytes with BinaryFormatter into an untyped object for the caller to
 * cast; a SerializationException is logged and gives null, while other exceptions reach the
 * caller.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class SMTextAssetObjectLoader : MonoBehaviour {

	// loads android asset as type object.
	public static System.Object LoadAsset(TextAsset assetData)
	{
        try
        {
            var formatter = new BinaryFormatter();
            System.IO.Stream stream = new MemoryStream(assetData.bytes);
            System.Object obj = formatter.Deserialize(stream);
            return obj;
        }
        catch (SerializationException e)
        {
            Debug.Log("COULD NOT DESRIALIZE FILE. COULD BE OLD FILE FORMAT");
            Debug.Log(e.ToString());
            return null;
        }
	}
}
