/*
 * Base store for integer-keyed display text: a subclass overrides Initialise to fill
 * _TextDictionary, which is null until then. The example shows that plain integers and cast enum
 * members share one key space.
 */
using System.Collections.Generic;
using UnityEngine;

public class MasterTextContainer : MonoBehaviour
{
    public Dictionary<int, string> _TextDictionary;

    // Example Text Container Setup
    private enum ExampleTextID
    {
        /// <summary>
        /// Starting at 2 makes FOURTH_ID 3 and FIFTH_ID 4, so they continue after the literal keys
        /// 0 and 1 without colliding.
        /// </summary>
        THIRD_ID = 2,
        FOURTH_ID,
        FIFTH_ID,

        NUM_IDS
    }

    public virtual void Initialise()
    {
        _TextDictionary = new Dictionary<int, string>()
        {
            {0,                           "The ID is an integer, and is how we reference this text."},
            {1,                           "The second string is the actual text that we display when using this ID."},
            {(int)ExampleTextID.THIRD_ID, "We can also reference the ID with enums, though we should generally either stick with one or the other"},
            {(int)ExampleTextID.FOURTH_ID,"To insert something in the string we use the insertion key like {0} this."},
            {(int)ExampleTextID.FIFTH_ID, "Use this initialise function to fill out this containers master text."},
        };
    }
}
