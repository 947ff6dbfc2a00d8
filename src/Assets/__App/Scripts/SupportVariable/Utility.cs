/*
 * Static helpers shared across the game: cached lookups for a camera and for the device type, XML
 * readers that turn missing or malformed fields into defaults, and a small persistence layer.
 * Persistence stores UTF-8 text files under Application.persistentDataPath. Values,
 * comma-separated lists and '^'-separated key,value dictionaries all pass through loadString,
 * saveString and parseValue, while the JSON helpers use RenlavioJSON. Saving null deletes the
 * file, and a missing file reads back as null, an empty collection or default(T). The remaining
 * methods handle time formatting, shuffling, child scaling and enabling components.
 */
using UnityEngine;
using System.Xml;
using System.IO;
using System.Text;
using System.Collections.Generic;
using RenlavioJSON;

public static class Utility
{

    /// <summary>
    /// Cached after the first lookup, which returns any active Camera, not necessarily the
    /// main-tagged one; a destroyed camera compares equal to null, so the lookup runs again.
    /// </summary>
    static Camera mainCamera;

    public static Camera MainCamera
    {
        get
        {
            if (mainCamera == null)
            {
                mainCamera = Object.FindObjectOfType<Camera>();
            }

            return mainCamera;
        }
    }

    static bool isAmazonDevice = false;

    /// <summary>
    /// Self-replacing delegate: the first IsAmazonDevice read runs CheckAmazonDevice, which logs
    /// device info and swaps this to AmazonDevice, so later reads return the cached flag without
    /// logging.
    /// </summary>
    static System.Func<bool> IsAmazonDeviceFunc = CheckAmazonDevice;

    public static bool IsAmazonDevice {
        get {
            return IsAmazonDeviceFunc();
        }
    }

    static bool CheckAmazonDevice() {
        Debug.Log(string.Format("SystemInfo [ deviceModel : {0}, deviceName : {1}, deiveType: {2} ]"
            , SystemInfo.deviceModel
            , SystemInfo.deviceName
            , SystemInfo.deviceType
            ));

        // Substring test on the model name; isAmazonDevice starts false and can only be set to
        // true.
        if (SystemInfo.deviceModel.Contains("Amazon")) {
            isAmazonDevice = true;
        }

        IsAmazonDeviceFunc = AmazonDevice;

        return isAmazonDevice;
    }

    static bool AmazonDevice() {
        return isAmazonDevice;
    }

    /// <summary>
    /// Matches two model identifier substrings; unlike IsAmazonDevice, it checks and logs again on
    /// every call.
    /// </summary>
    public static bool IsIPhoneXDevice() {
        Debug.Log(string.Format("SystemInfo [ deviceModel : {0}, deviceName : {1}, deiveType: {2} ]"
            , SystemInfo.deviceModel
            , SystemInfo.deviceName
            , SystemInfo.deviceType
            ));

        if (SystemInfo.deviceModel.Contains("iPhone10,3") || SystemInfo.deviceModel.Contains("iPhone10,6")) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Separates key,value pairs in dictionary files; objectDivider splits a key from its value
    /// there and separates items in list files.
    /// </summary>
    static private char itemDivider
    {
        get { return '^'; }
    }
    static private char objectDivider
    {
        get { return ','; }
    }
    /// <summary>
    /// The path is relative to a Resources folder and has no extension; a missing asset makes
    /// xmlFile null, so reading .bytes throws NullReferenceException.
    /// </summary>
    public static MemoryStream GetMemoryStreamAt(string _path)
    {
        TextAsset xmlFile = Resources.Load(_path, typeof(TextAsset)) as TextAsset;
        return new MemoryStream(xmlFile.bytes);
    }
    public static MemoryStream GetMemoryStreamWithString(string _s)
    {
        byte[] data = Encoding.UTF8.GetBytes(_s);
        return new MemoryStream(data);
    }
    public static XmlNodeList GetXmlNodeListAt(string _path, string nodeName)
    {
        TextAsset xmlFile = Resources.Load(_path, typeof(TextAsset)) as TextAsset;
        MemoryStream stream = new MemoryStream(xmlFile.bytes);
        return Utility.GetXmlNodeListWithStream(stream, nodeName);
    }
    public static XmlNodeList GetXmlNodeListWithString(string _s, string nodeName)
    {
        byte[] data = Encoding.UTF8.GetBytes(_s);
        MemoryStream stream = new MemoryStream(data);
        return Utility.GetXmlNodeListWithStream(stream, nodeName);
    }
    /// <summary>
    /// Loads the whole stream into an XmlDocument and returns every element with that tag name
    /// anywhere in the tree, in document order.
    /// </summary>
    public static XmlNodeList GetXmlNodeListWithStream(MemoryStream _stream, string nodeName)
    {
        XmlReader reader = new XmlTextReader(_stream);
        XmlDocument xdoc = new XmlDocument();
        xdoc.Load(reader);
        return xdoc.GetElementsByTagName(nodeName);
    }
    /// <summary>
    /// Reads the text of the first child element named _key. A missing node, a missing key or text
    /// that int.Parse rejects all return 0, so a failure looks the same as a stored zero.
    /// </summary>
    public static int XmlParseInt(XmlNode _node, string _key)
    {
        if (_node == null || _key == null)
        {
            Debug.LogError("Wrong Value");
            return 0;
        }
        if (XmlHasKey(_node, _key) == false)
        {
            return 0;
        }
        try
        {
            return int.Parse(_node[_key].InnerText);
        }
        catch (System.Exception)
        {
        }
        return 0;
    }
    public static float XmlParseFloat(XmlNode _node, string _key)
    {
        if (_node == null || _key == null)
        {
            Debug.LogError("Wrong Value");
            return 0f;
        }
        if (XmlHasKey(_node, _key) == false)
        {
            return 0f;
        }
        try
        {
            // InvariantCulture makes "1.5" parse as 1.5 whatever the device locale.
            return float.Parse(_node[_key].InnerText, System.Globalization.CultureInfo.InvariantCulture);
        }
        catch (System.Exception)
        {
        }
        return 0f;
    }
    public static bool XmlParseBool(XmlNode _node, string _key)
    {
        if (_node == null || _key == null)
        {
            Debug.LogError("Wrong Value");
            return false;
        }
        if (XmlHasKey(_node, _key) == false)
        {
            return false;
        }
        // Any nonzero integer counts as true; non-numeric text such as "true" parses to 0 and
        // yields false.
        int value = XmlParseInt(_node, _key);
        if (value == 0)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Returns "-" instead of null as the not-found marker, which isParsedStringValid rejects.
    /// </summary>
    public static string XmlParseString(XmlNode _node, string _key)
    {
        if (_node == null || _key == null)
        {
            return "-";
        }
        string value = null;
        if (XmlHasKey(_node, _key) == false)
        {
            return "-";
        }
        try
        {
            value = _node[_key].InnerText;
            return value;
        }
        catch (System.Exception)
        {
            Debug.LogWarning("IN THAT KEY : " + _key + " / NODE : " + _node.ToString());
            value = "-";
        }
        return value;
    }
    public static bool XmlHasKey(XmlNode _node, string _key)
    {
        if (_node == null || _key == null)
        {
            return false;
        }
        if (_node[_key] == null)
        {
            return false;
        }
        return true;
    }
    public static bool isParsedStringValid(string _value)
    {
        if (_value == null)
        {
            return false;
        }
        if (_value.Equals(string.Empty))
        {
            return false;
        }
        // 가끔 "-" 로 생성됨.
        if (_value.Equals("-"))
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Places character number index at c*_row + r, where r runs 0 to _row-1 and c starts at _col-1
    /// and drops by one after every _row characters, stopping at 0. Example: "abcd" with _row 2 and
    /// _col 2 fills positions 2,3,0,1, giving "cdab". Positions at or beyond the length are
    /// dropped, and the input "-" returns null.
    /// </summary>
    public static char[] CharListFromString(string _s, int _row, int _col)
    {
        if (_s.Equals("-"))
        {
            return null;
        }
        char[] arrayChar = new char[_s.Length];
        int r = 0;
        int c = _col - 1;
        for (int index = 0; index < _s.Length; ++index)
        {
            int convertedIndex = (c * _row) + (r);
            char character = _s.ToCharArray()[index];
            if (convertedIndex < _s.Length)
            {
                arrayChar[convertedIndex] = character;
            }
            ++r;
            if (r >= _row)
            {
                r = 0;
                --c;
                if (c < 0)
                {
                    c = 0;
                }
            }
        }
        return arrayChar;
    }
    /// <summary>
    /// Turns comma-separated integers into enum values; tokens that fail int.TryParse are skipped,
    /// and Enum.ToObject also accepts numbers that have no named member.
    /// </summary>
    public static List<T> EnumListFromString<T>(string _data)
    {
        List<T> enumList = new List<T>();
        string[] indices = _data.Split(',');
        foreach (string elementString in indices)
        {
            int index = 0;
            if (int.TryParse(elementString, out index) == true)
            {
                T element = (T)System.Enum.ToObject(typeof(T), index);
                enumList.Add(element);
            }
        }
        return enumList;
    }

    /// <summary>
    /// Returns default(T), which is null for reference types, when the file under
    /// persistentDataPath is missing.
    /// </summary>
    public static T LoadDataFromJSON<T>(string path) where T : new()
    {
        string jsonData = loadString(path);
        if (jsonData == null)
        {
            return default(T);
        }
        Debug.Log(jsonData);
        return Json.Deserialize<T>(jsonData);
    }
    public static bool SaveDataToJSON(string path, object obj)
    {
        string jsonData = Json.Serialize(obj);
        if (jsonData == null)
        {
            return false;
        }
        saveString(path, jsonData);
        return true;
    }
    // combined value converter 
    public static Dictionary<TKey, TValue> loadDictionary<TKey, TValue>(string _path)
    {
        Dictionary<TKey, TValue> returnDict = new Dictionary<TKey, TValue>();
        string s = loadString(_path);
        if (s == null)
        {
            return returnDict;
        }
        string[] objectList = s.Split(itemDivider);
        foreach (string item in objectList)
        {
            string[] objectParam = item.Split(objectDivider);
            if (!(string.IsNullOrEmpty(objectParam[0]) || string.IsNullOrEmpty(objectParam[1])))
            {
                TKey objectKey = parseValue<TKey>(objectParam[0]);
                TValue objectValue = parseValue<TValue>(objectParam[1]);
                returnDict.Add(objectKey, objectValue);
            }
        }
        return returnDict;
    }
    /// <summary>
    /// Writes every pair as key,value^ using ToString, so loadDictionary can read it back through
    /// parseValue.
    /// </summary>
    public static bool saveDictionary<TKey, TValue>(string _path, Dictionary<TKey, TValue> _dic)
    {
        string objectString = string.Empty;
        foreach (TKey objectKey in _dic.Keys)
        {
            TValue objectValue = _dic[objectKey];
            objectString = objectString + objectKey.ToString() + objectDivider + objectValue.ToString() + itemDivider;
        }
        return saveString(_path, objectString);
    }
    // combined value converter 
    public static List<T> loadList<T>(string _path)
    {
        List<T> returnList = new List<T>();
        string s = loadString(_path);
        if (s == null)
        {
            return returnList;
        }
        string[] objectList = s.Split(objectDivider);
        foreach (string item in objectList)
        {
            if (!string.IsNullOrEmpty(item))
            {
                T itemT;
                itemT = default(T);
                try
                {
                    itemT = parseValue<T>(item);
                    returnList.Add(itemT);
                }
                catch (System.Exception e)
                {
                    Debug.LogWarning(e + ": NO " + item + " IS THERE");
                }
            }
        }
        return returnList;
    }
    public static bool saveList<T>(string _path, List<T> _list)
    {
        string objectString = string.Empty;
        foreach (T obj in _list)
        {
            objectString = objectString + obj.ToString() + objectDivider;
        }
        return saveString(_path, objectString);
    }
    /// <summary>
    /// Returns null rather than throwing when the file does not exist.
    /// </summary>
    public static byte[] Load(string fileName)
    {
        string path = Application.persistentDataPath + "/" + fileName;
        if (File.Exists(path))
        {
            return File.ReadAllBytes(path);
        }
        else
        {
            return null;
        }
    }
    static string loadString(string _path)
    {
        byte[] bytes = Load(_path);
        if (_path == null || bytes == null)
            return null;
        return Encoding.UTF8.GetString(bytes);
    }
    static string loadStringFromPref(string _key)
    {
        if (_key == null)
        {
            return null;
        }
        if (PlayerPrefs.HasKey(_key) == false)
        {
            return null;
        }
        return PlayerPrefs.GetString(_key);
    }
    /// <summary>
    /// Null bytes mean delete: the file is removed if present and true is returned. Otherwise the
    /// file is created or truncated and rewritten in full; only a failure to create it returns
    /// false.
    /// </summary>
    public static bool Save(string fileName, byte[] bytes)
    {
        // delete with null input
        string path = Application.persistentDataPath + "/" + fileName;
        if (bytes == null)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            return true;
        }
        FileStream file = null;
        try
        {
            file = File.Create(path);
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
            return false;
        }
        file.Write(bytes, 0, bytes.Length);
        file.Close();
        return true;
    }
    static bool saveString(string _path, string _value)
    {
        if (_path == null)
        {
            return false;
        }
        byte[] bytes = null;
        if (_value != null)
        {
            bytes = System.Text.Encoding.UTF8.GetBytes(_value);
        }
        return Save(_path, bytes);
    }
    static bool saveStringToPref(string _key, string _value)
    {
        if (_key == null)
        {
            return false;
        }
        PlayerPrefs.SetString(_key, _value);
        return true;
    }
    public static bool isValueStored(string _path)
    {
        string s = loadString(_path);
        if (s == null)
        {
            return false;
        }
        return true;
    }
    public static T loadValue<T>(string _path)
    {
        string s = loadString(_path);
        if (s == null)
        {
            return default(T);
        }
        return parseValue<T>(s);
    }
    public static bool saveValue<T>(string _path, T _value)
    {
        string s = _value.ToString();
        return saveString(_path, s);
    }
    /// <summary>
    /// Empty text gives default(T). Enums parse by member name or numeric string, and every other
    /// type goes through Convert.ChangeType, which throws on text it cannot convert.
    /// </summary>
    static T parseValue<T>(string _s)
    {
        System.Type t = typeof(T);
        // empty input
        if (string.IsNullOrEmpty(_s))
        {
            return default(T);
        }
        if (t.IsEnum)
        {
            return (T)System.Enum.Parse(t, _s);
        }
        return (T)System.Convert.ChangeType(_s, typeof(T));
    }
    /// <summary>
    /// Saving null deletes the file, so isValueStored returns false afterwards.
    /// </summary>
    static public bool resetSavedData(string _path)
    {
        return saveString(_path, null);
    }
    /// <summary>
    /// Formats seconds as m:ss, so 125 gives "2:05"; minutes are never folded into hours, so 3700
    /// gives "61:40".
    /// </summary>
    static public string SecondString(int _second)
    {
        int minute = _second / 60;
        int second = _second % 60;
        string s = minute.ToString() + ":";
        if (second<10)
        {
            s = s + "0";
        }
        s = s + second.ToString();
        return s;
    }
    /// <summary>
    /// Every '/' becomes a newline, so the result can never contain a literal slash.
    /// </summary>
    static public string lineChangeConvertedString(string _origin)
    {
        return _origin.Replace("/", "\n");
    }
    /// <summary>
    /// Fisher–Yates: each position i swaps with a random index from i to the end, because
    /// Random.Range with ints excludes its maximum.
    /// </summary>
    static public void ShuffleList<T>(List<T> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            int randomIndex = UnityEngine.Random.Range(i, list.Count);
            T item = list[i];
            list[i] = list[randomIndex];
            list[randomIndex] = item;
        }
    }

    /// <summary>
    /// Records each distinct key once, with value 1, in localization_count, and rewrites the sorted
    /// key list in localization_count_list only when a new key appears; repeated keys cause no file
    /// writes.
    /// </summary>
    static public void SaveLocal(string key)
    {
        if(string.IsNullOrEmpty(key)) return;
        
        string path_Count = "localization_count";
        string path_CountList = "localization_count_list";

        Dictionary<string, int> savedData = LoadDataFromJSON<Dictionary<string, int>>(path_Count);
        if (savedData == null)
        {
            savedData = new Dictionary<string, int>();
        }

        if(savedData.ContainsKey(key))
        {
        }
        else
        {
            savedData.Add(key, 1);

            SaveDataToJSON(path_Count, savedData);

            List<string> keyList = new List<string>(savedData.Keys);
            keyList.Sort();
            SaveDataToJSON(path_CountList, keyList);
        }
    }

    /// <summary>
    /// Multiplies rather than sets each direct child's local scale, so two calls with 2 give 4;
    /// grandchildren change only through their parents.
    /// </summary>
    static public void SetChildrensLocalScale(Transform transform, float scale)
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform child = transform.GetChild(i);
            child.localScale = child.localScale * scale;
        }
    }
    
    /// <summary>
    /// Extension form; each position swaps with an index drawn from the whole list, not only from
    /// the part after it as in ShuffleList.
    /// </summary>
    static public void Shuffle<T>(this List<T> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            int randomIndex = UnityEngine.Random.Range(0, list.Count);
            T item = list[i];
            list[i] = list[randomIndex];
            list[randomIndex] = item;
        }
    }

    /// <summary>
    /// Searches inactive children too; only MonoBehaviour and Collider matches are toggled, and any
    /// other component types found stay as they are.
    /// </summary>
    public static void SetEnabledComponentsInChildren(this GameObject go, System.Type type, bool enabled)
    {
        Component[] coms = go.GetComponentsInChildren(type, true);
        for (int i = 0; i < coms.Length; ++i)
        {
            if (coms[i] is MonoBehaviour)
            {
                ((MonoBehaviour)coms[i]).enabled = enabled;
            }
            else if (coms[i] is Collider)
            {
                ((Collider)coms[i]).enabled = enabled;
            }
        }
    }
}
