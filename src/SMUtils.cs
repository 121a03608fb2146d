using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using MarsSDK;

//
// Generic helper functions
//
public class SMUtils
{
#region return time
    /// <summary>
    /// Formats seconds by pattern. Negative input is shown with a leading "-", except in "d", and
    /// an unknown pattern returns the absolute seconds as plain text.
    /// </summary>
    public static string getTimeAsString(float seconds, string type = "hh:mm")
    {
        bool negativeTime = (type != "d" && seconds < 0);
        seconds = Mathf.Abs(seconds);
        float secs = (float)Math.Round(seconds % 60.0f, 3);
        int secsInt = (int)Math.Floor(secs);
        // The milliseconds go into a "{0:000}" field, so 5 ms shows as "005" and 123 ms as "123".
        // Rounding such as 59.9996 gives secs of 60.0, so "60" can appear.
        int secsDec = (int)(Math.Round((secs - Math.Floor(secs)) * 1000, 1));

        int minutesTotal = (int)Math.Floor(seconds / 60.0f);
        int minutes = minutesTotal % 60;
        int hours = minutesTotal / 60;
        int days = hours / 24;
        hours = hours % 24;
    
        string seconds_and_ms_str = String.Format("{0:00}", secsInt) + "." + String.Format("{0:000}", secsDec);
    
        switch (type)
        {
            case "mm:ss.sss":
                return (negativeTime ? "-" : "") + String.Format("{0:00}", minutesTotal) + ":" + seconds_and_ms_str;
            case "mm:ss":
                return (negativeTime ? "-" : "") + String.Format("{0:00}", minutesTotal) + ":" + String.Format("{0:00}", secsInt);
            case "h:mm:ss":
                return (negativeTime ? "-" : "") + String.Format("{0:00}", hours) + ":" + String.Format("{0:00}", (minutes)) + ":" + String.Format("{0:00}", secsInt);
            case "hh:mm":
                return (negativeTime ? "-" : "") + String.Format("{0:00}", hours) + ":" + String.Format("{0:00}", minutes);
            case "hh:mm:ss":
                // This rounds seconds to whole numbers, so 59.6 s shows as ":60" without a carry
                // into the minutes.
                return (negativeTime ? "-" : "") + String.Format("{0:00}", hours) + ":" + String.Format("{0:00}", minutes) + ":" + String.Format("{0:00}", (int)Math.Round(secs,0));
            case "d":
                return (negativeTime ? "-" : "") + days.ToString() + " Days";
            case "mm":
                return (negativeTime ? "-" : "") + String.Format("{0:00}", minutesTotal);
            case "hh":
                return (negativeTime ? "-" : "") + String.Format("{0:00}", hours);      
        }

        return seconds.ToString();
    }
#endregion

    /// <summary>
    /// Layout: carId as int32 at byte 0, skinId at byte 4, and the payload is the rest. Input
    /// shorter than 8 bytes throws.
    /// </summary>
    public static void parseGhostFile(byte[] ghostBytes, ref int carId, ref int skinId, ref byte[] gameOrGhostBytes)
    {
        carId = BitConverter.ToInt32(ghostBytes, 0);
        skinId = BitConverter.ToInt32(ghostBytes, sizeof(Int32));
        gameOrGhostBytes = new byte[ghostBytes.Length - sizeof(Int32) * 2];
        Array.Copy(ghostBytes, sizeof(Int32) * 2, gameOrGhostBytes, 0, gameOrGhostBytes.Length);
    }

    /// <summary>
    /// Copies ghostBytes whole, header included, and then gameBytes. The buffer is sized with 8
    /// extra bytes that are never written and stay zero between the two.
    /// </summary>
    public static byte[] mixGhostAndGameData(byte[] ghostBytes, byte[] gameBytes)
    {
        byte[] mixedBytes = new byte[sizeof(Int32) * 2 + ghostBytes.Length + gameBytes.Length];
        
        Array.Copy(ghostBytes, 0, mixedBytes, 0, sizeof(Int32) * 2);
        Array.Copy(ghostBytes, sizeof(Int32) * 2, mixedBytes, sizeof(Int32) * 2, ghostBytes.Length - sizeof(Int32) * 2);
        Array.Copy(gameBytes, 0, mixedBytes, sizeof(Int32) * 2 + ghostBytes.Length, gameBytes.Length);

        return mixedBytes;
    }
    
    public static long getTimeSinceEpochSecs()
    {
        DateTime epochBegin = DateTime.UtcNow;
        DateTime epochEnd = new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        return (long)(epochBegin - epochEnd).TotalSeconds;
    }
    
    /// <summary>
    /// Compares calendar days in the device's local time zone, not in UTC.
    /// </summary>
    public static bool isSameDay(long epochSecs1, long epochSecs2)
    {
        return (getDateTimeFromSecs(epochSecs1).Date == getDateTimeFromSecs(epochSecs2).Date);
    }
    

    public static DateTime getDateTimeFromSecs(long seconds)
    {
        return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds).ToLocalTime();
    }
    
    public static string getDateStringFromSecs(long seconds)
    {
        return String.Format("{0:g}", getDateTimeFromSecs(seconds));
    }

    /// <summary>
    /// Splits a total in minor units, for example 1234 gives 12 and 34. A negative total gives
    /// negative parts, such as -5 giving "0.-5".
    /// </summary>
    public static string getFormattedPenceAmount(int pence)
    {
        int pounds = pence / 100;
        pence = pence % 100;
        return getFormattedPenceAmount(pounds, pence);
    }
    
    public static string getFormattedPenceAmount(int pounds, int pence)
    {
        string poundsString = pounds.ToString();
        string penceString = pence.ToString();
        if (penceString.Length < 2)
        {
            penceString = "0" + penceString;
        }

        return MasterText.GetText(54) + poundsString + "." + penceString;
    }
    
    /// <summary>
    /// An empty input gives a list with one empty string and not an empty list.
    /// </summary>
    public static List<string> commaSeparatedStrToList(string commaStr)
    {
        List<string> returnList = new List<string>();
        string[] data = commaStr.Split(',');
        for (int i = 0; i < data.Length; i++)
        {
            returnList.Add(data[i].Trim());
        }
        return returnList;
    }
    
    public static List<int> commaSeparatedIntStrToList(string commaStr)
    {
        List<int> returnList = new List<int>();
        List<string> stringList = commaSeparatedStrToList(commaStr);
        foreach(string str in stringList)
        {
            // int.Parse throws on empty or non-numeric items, so an empty string throws here.
            returnList.Add(int.Parse(str));
        }
        return returnList;
    }
    
    public static List<bool> commaSeparatedBoolStrToList(string commaStr)
    {
        List<bool> returnList = new List<bool>();
        List<string> stringList = commaSeparatedStrToList(commaStr);
        foreach(string str in stringList)
        {
            // Any non-zero number is true. The words "true" or "false" throw.
            returnList.Add(int.Parse(str) != 0);
        }
        return returnList;
    }

#region numbers, serialisation and general helpers
    /// <summary>
    /// Whole number for UI text; with useThousandsSeparator, grouped in thousands ("12,345").
    /// </summary>
    public static string formatNumber(int value, bool useThousandsSeparator = true)
    {
        return value.ToString(useThousandsSeparator ? "#,0" : "0", CultureInfo.InvariantCulture);
    }

    public static string formatNumber(float value, bool useThousandsSeparator = true)
    {
        return formatNumber((int)Math.Round(value), useThousandsSeparator);
    }

    public static string SerializeToString(object value)
    {
        return JsonConvert.SerializeObject(value);
    }

    public static string SerializeToString<T>(T value)
    {
        return JsonConvert.SerializeObject(value, typeof(T), null);
    }

    /// <summary>
    /// No text (nothing stored) gives the type's default.
    /// </summary>
    public static T DeserializeFromString<T>(string json)
    {
        return string.IsNullOrEmpty(json) ? default(T) : JsonConvert.DeserializeObject<T>(json);
    }

    /// <summary>
    /// Gives a value of the given type (callers set it into a field of that type); no text gives
    /// null.
    /// </summary>
    public static object DeserializeFromString(string json, Type type)
    {
        return string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject(json, type);
    }

    /// <summary>
    /// Nested objects come back as Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt;.
    /// </summary>
    public static Dictionary<string, object> DeserializeToDictionary(string json)
    {
        return toPlainObject(JToken.Parse(json)) as Dictionary<string, object>;
    }

    private static object toPlainObject(JToken token)
    {
        if (token is JObject)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            foreach (JProperty property in ((JObject)token).Properties())
            {
                dictionary[property.Name] = toPlainObject(property.Value);
            }
            return dictionary;
        }
        if (token is JArray)
        {
            return token.Select(toPlainObject).ToList();
        }
        return ((JValue)token).Value;
    }

    public static T DeserializeJSONStreamToT<T>(Stream stream)
    {
        using (StreamReader reader = new StreamReader(stream))
        {
            return DeserializeFromString<T>(reader.ReadToEnd());
        }
    }

    public static object DeserializeFromByteArray(byte[] bytes)
    {
        using (MemoryStream stream = new MemoryStream(bytes))
        {
            return new BinaryFormatter().Deserialize(stream);
        }
    }

    /// <summary>
    /// As the engine reports it (Application.internetReachability); the stand-in has no device
    /// network state and reports it reachable.
    /// </summary>
    public static bool hasInternetConnection()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public static T ConvertValue<T>(object value)
    {
        if (value is T)
        {
            return (T)value;
        }
        return (T)Convert.ChangeType(value, typeof(T));
    }

    /// <summary>
    /// Deep copy of plain data (the car data, lists), through its JSON form.
    /// </summary>
    public static T Clone<T>(T value)
    {
        return DeserializeFromString<T>(SerializeToString<T>(value));
    }

    /// <summary>
    /// Runs the callback once if set, and clears it.
    /// </summary>
    public static void CallCallback<T>(ref Action<T> callback, T arg)
    {
        Action<T> toCall = callback;
        callback = null;
        if (toCall != null)
        {
            toCall(arg);
        }
    }

    public static void CallCallback(ref Action callback)
    {
        Action toCall = callback;
        callback = null;
        if (toCall != null)
        {
            toCall();
        }
    }

    /// <summary>
    /// Hidden object that runs coroutines for code that is not a MonoBehaviour.
    /// </summary>
    public class CoroutineHost : MonoBehaviour
    {
    }

    private static CoroutineHost _CoroutineHost;

    public static Coroutine StartCoroutine(IEnumerator routine)
    {
        if (_CoroutineHost == null)
        {
            GameObject hostObject = new GameObject("SMUtilsCoroutineHost");
            hostObject.hideFlags = HideFlags.HideAndDontSave;
            UnityEngine.Object.DontDestroyOnLoad(hostObject);
            _CoroutineHost = hostObject.AddComponent<CoroutineHost>();
        }
        return _CoroutineHost.StartCoroutine(routine);
    }

    public static IEnumerable<T> GetEnumValues<T>()
    {
        return Enum.GetValues(typeof(T)).Cast<T>();
    }

    public static string GetEnumName<T>(T value)
    {
        return Enum.GetName(typeof(T), value);
    }

    /// <summary>
    /// Moves a value from 'from' to 'to' over duration seconds, calling setter each frame and
    /// last with 'to'.
    /// </summary>
    public static IEnumerator IncrementOverTime(Action<float> setter, float from, float to, float duration)
    {
        for (float time = 0f; time < duration; time += Time.deltaTime)
        {
            setter(Mathf.Lerp(from, to, time / duration));
            yield return null;
        }
        setter(to);
    }

    /// <summary>
    /// Runs the action; an exception is logged, not thrown.
    /// </summary>
    public static void TryCatch(Action action)
    {
        try
        {
            action();
        }
        catch (Exception exception)
        {
            Debug.LogException(exception);
        }
    }

    /// <summary>
    /// Adds a T to target with the template's values (its fields below Component).
    /// </summary>
    public static T AddComponent<T>(GameObject target, T template) where T : Component
    {
        T component = target.AddComponent<T>();
        for (Type t = typeof(T); t != typeof(Component) && t != null; t = t.BaseType)
        {
            foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                field.SetValue(component, field.GetValue(template));
            }
        }
        return component;
    }

    /// <summary>
    /// Sets field from create when it holds its default value, and returns it. The two flags'
    /// meaning is not known from the caller; they are unused.
    /// </summary>
    public static T IfNull<T>(ref T field, Func<T> create, bool flag1, bool flag2)
    {
        if (EqualityComparer<T>.Default.Equals(field, default(T)))
        {
            field = create();
        }
        return field;
    }

    public static string Join(string separator, params object[] parts)
    {
        return string.Join(separator, parts);
    }
#endregion

    #region recursive clean log output
    //
    //Recursive clean
    //	- Makes Log outputs cleaner by collapsing down recursive structures into a single outout with a total count
    //	  of how many times something recurse happened.
    //	  eg. 
    //		ID: 3, 3, 3, 3, 3 
    //	  becomes
    //		ID:3 (x5)
    //

    private static bool isCollectionType(Type type) 
    {
        return type.IsGenericType && type.GetInterface ("System.Collections.Generic.ICollection`1") != null;
    }

    /**
     * This is only used for debugging. The same functionallity can be achieved using scripting defines, if that becomes desirable.
     */
    private static string cleanRecursiveContents(object obj, string startingStr)
    {
        List<object> collection = new List<object> ();
        
        if (obj is IList)
        {
            foreach (var item in (IList)obj)
                collection.Add (item);
        }
        else
        {
            collection.Add(obj);
        }

        string returnString = startingStr + "{[";
        
        for(int i = 0 ; i < collection.Count ; i++)
        {		
            int totalSimilarAdjacent = getNumAdjacentSimilar(collection, i);		
            returnString = returnString + collection[i] ;
            if (totalSimilarAdjacent > 1)
            {
                returnString = returnString + "(x"+totalSimilarAdjacent+")";
            }			
            
            // After a run of equal items, the separator is added only if more items follow.
            if(i + totalSimilarAdjacent < collection.Count)
            {
                returnString = returnString + ", ";
            }

            // Skips over the run that was collapsed. The loop's i++ then moves to the first item
            // that differs.
            i = i + totalSimilarAdjacent -1 ;
        }
        returnString = returnString + "]}";
        return returnString;
    }
    
    public static string cleanRecursive(object obj)
    {
        return cleanRecursiveContents(obj, ""+obj+":");	
        
    }
    
    
    /// <summary>
    /// Counts equal items starting at index, including itself. This is recursive, so a very long
    /// run of equal items is as deep as the run is long.
    /// </summary>
    private static int getNumAdjacentSimilar(List<object> collection, int index)
    {
        if(collection.Count <= index+1)
            return 1;
        else if(Equals(collection[index+1], collection[index]))
            return 1 + getNumAdjacentSimilar(collection, index+1);
        else
            return 1;
    }
}
#endregion
