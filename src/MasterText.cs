/*
 * Singleton text lookup by integer ID. The first instance to wake initialises its
 * MasterTextContainer, takes the container's dictionary and survives scene loads, while later
 * copies destroy themselves. The static GetText overloads go through that instance, and
 * GetTextLocal fills up to three placeholders with string.Format. It returns the missing text for
 * unknown or empty entries. Any GetText call needs a MasterText to have run Awake first.
 */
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
			// Kept across scene loads so the single instance stays reachable through GetInstance.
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
        return GetInstance().GetTextLocal(textID, insertionString1, insertionString2, insertionString3 );
    }

	/// <summary>
	/// Text by its FRTextContainer.TextID name; an unknown name gives the missing text.
	/// </summary>
	public static string GetText(string textKey, string insertionString1 = "", string insertionString2 = "", string insertionString3 = "")
	{
		FRTextContainer.TextID textID;
		// TryParse is case-sensitive here and also accepts a numeric string, so "5" maps to the
		// value 5 even when no member has that value.
		if (!System.Enum.TryParse(textKey, out textID))
		{
			return _MissingText;
		}
		return GetText((int)textID, insertionString1, insertionString2, insertionString3);
	}

	/// <summary>Other names of FRTextContainer.TextID entries, as some screens use them.</summary>
	public static class MASTERTEXT
	{
		public const int ID_DAILY_REWARD_ERROR_POPUP_TITLE = (int)FRTextContainer.TextID.ERROR_POPUP_IAP_TITLE;
		public const int ID_DAILY_REWARD_ERROR_POPUP_MESSAGE = (int)FRTextContainer.TextID.ERROR_POPUP_IAP_BODY;
		public const int ID_DAILY_REWARD_ERROR_POPUP_BUTTON = (int)FRTextContainer.TextID.ERROR_POPUP_IAP_BUTTON;
	}

	/// <summary>
	/// Integer forms of the TextID values for the car upgrade header and body texts and the common
	/// rarity label, for use where an int ID is expected.
	/// </summary>
	public static class TextIds
	{
		public const int CarUpgrade_top_speed_Header = (int)FRTextContainer.TextID.CAR_UPGRADE_SPEED_HEADER;
		public const int CarUpgrade_top_speed_Body = (int)FRTextContainer.TextID.CAR_UPGRADE_SPEED_BODY;
		public const int CarUpgrade_offroad_Header = (int)FRTextContainer.TextID.CAR_UPGRADE_OFFROAD_HEADER;
		public const int CarUpgrade_offroad_Body = (int)FRTextContainer.TextID.CAR_UPGRADE_OFFROAD_BODY;
		public const int CarUpgrade_magnet_Header = (int)FRTextContainer.TextID.CAR_UPGRADE_MAGNET_HEADER;
		public const int CarUpgrade_magnet_Body = (int)FRTextContainer.TextID.CAR_UPGRADE_MAGNET_BODY;
		public const int CarUpgrade_respawn_time_Header = (int)FRTextContainer.TextID.CAR_UPGRADE_RESPAWN_HEADER;
		public const int CarUpgrade_respawn_time_Body = (int)FRTextContainer.TextID.CAR_UPGRADE_RESPAWN_BODY;
		public const int Rarity_Common = (int)FRTextContainer.TextID.RARITY_COMMON;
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
			// An entry that exists but is empty is treated the same as a missing one.
			return _MissingText;
        }

        //Do the string insertion
		if(insertionString1 != string.Empty)
        {
			//Do single insertion
            if (insertionString2 == string.Empty)
            {
				// Arguments count only from the left. "3","5","" on "{0} of {1}" gives "3 of 5",
				// while an empty first argument skips formatting and a third argument after an
				// empty second is dropped.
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
				// Formatting runs whenever the first argument is given, so the stored text must
				// double any literal braces and use no placeholder index beyond the arguments
				// passed, or string.Format throws.
				returnedString = string.Format(returnedString, insertionString1, insertionString2, insertionString3);
			}
        }

		return returnedString;
    }
}
