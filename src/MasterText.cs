using UnityEngine;
using System.Collections.Generic;

public class MasterText : MonoBehaviour
{
    //================================================================
	protected static string _MissingText = "MISSING";

    //================================================================
	public MasterTextContainer _MasterTextContainer;
    //================================================================
	public Dictionary<int,string> _TextDictionary;
	//===========================================================
	private static MasterText _Instance;
    //===========================================================
	public void Awake()
	{
		//Make sure this is one and only instance
		if(_Instance == null)
		{
			_Instance = this;
			_Instance.Initialise();
			DontDestroyOnLoad(this);
		}
		else
		{
			Destroy (gameObject);
		}
	}

	public static MasterText GetInstance()
	{
		return _Instance;
	}
	//===========================================================
	private void Initialise()
	{
		//Initialise the text container
		_MasterTextContainer.Initialise();
		
		//Get the created dictionary
		_TextDictionary = _MasterTextContainer._TextDictionary;

	}

	//===========================================================
    public static string GetText(int textID, string insertionString1 = "", string insertionString2 = "", string insertionString3 = "")
    {
        // Needs an instance; calling before any Awake has run would throw.
        return GetInstance().GetTextLocal(textID, insertionString1, insertionString2, insertionString3 );
    }

    //===========================================================
    private string GetTextLocal(int textID, string insertionString1 = "", string insertionString2 = "", string insertionString3 = "")
    {
        string returnedString = string.Empty;

        //Get the string from the dictionary
        GetInstance()._TextDictionary.TryGetValue(textID, out returnedString);

        //The text doesn't exist
		if (string.IsNullOrEmpty(returnedString))
		{
			return _MissingText;
        }

        //Do the string insertion
		if(insertionString1 != string.Empty)
        {
			//Do single insertion
            if (insertionString2 == string.Empty)
            {
				returnedString = string.Format(returnedString, insertionString1);
            }
			//Do dual insertion
			else if (insertionString2 != string.Empty && insertionString3 == string.Empty)
            {
				returnedString = string.Format(returnedString, insertionString1, insertionString2);
			}
			//Do multiple insertion
			else if (insertionString3 != string.Empty)
            {
				returnedString = string.Format(returnedString, insertionString1, insertionString2, insertionString3);
			}
        }

		return returnedString;
    }
}
