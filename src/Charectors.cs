/*
 * Static store of all characters, plus the selection and environment index that the scene scripts
 * share. Save and Load write and read only the character list as one binary file named
 * savedGames.gd; Load replaces the list and restricts which types the file may contain. The list
 * can hold more entries than chCount, and every loop that touches spawned models stops at chCount
 * because only those entries have a bound GameObject. animatorObj, set by setupActivePos, receives
 * the speak and gesture calls.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

[System.Serializable]
public class Charectors
{
    public static List<CharectorObj> charectors = new List<CharectorObj>();

    /// <summary>
    /// Save serializes only the list, so it does not write this value.
    /// </summary>
    public static int EnvirmentPos = 0;

    [System.NonSerialized]
    public static CharectorObj animatorObj;

    [System.NonSerialized]
    public static int actPos = 0;

    [System.NonSerialized]
    public static int chCount = 0;

    public static void Save()
    {
        BinaryFormatter formatter = new BinaryFormatter();
        FileStream saveFile = File.Create(getStorageLocation() + "savedGames.gd");
        formatter.Serialize(saveFile, charectors);
        saveFile.Close();
        // Resets the selection to the first character after each save.
        actPos = 0;
    }

    public static void Load()
    {

        // Without a save file, the list already in memory is kept.
        if (File.Exists(getStorageLocation() + "savedGames.gd"))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new SaveDataBinder();
            using (FileStream saveFile = File.Open(getStorageLocation() + "savedGames.gd", FileMode.Open))
            {
                charectors = (List<CharectorObj>)formatter.Deserialize(saveFile);
            }

        }

    }
    public static string getStorageLocation()
    {
        // Mobile builds use the writable persistent data folder; other platforms write beside the
        // application data.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return Application.persistentDataPath + "/";
        }
        else
        {
            return Application.dataPath + "/";
        }
    }
    public static bool savedFileExists()
    {
        return File.Exists(getStorageLocation() + "savedGames.gd");
    }
    public static CharectorObj getCharector(int pos)
    {
        return charectors[pos];
    }
    public static void setupActivePos(int pos)
    {
        animatorObj = charectors[pos];
    }

    public static GameObject getCharectorObject()
    {
        return charectors[actPos].getGameObject();
    }

    /// <summary>
    /// setupActivePos must run first, or animatorObj is null.
    /// </summary>
    public static void animatorSpeak()
    {
        animatorObj.animatorSpeak();
    }

    public static void RandomAnim(string AnimName)
    {
        animatorObj.RandomAnim(AnimName);
    }

    public static void setCharectorMood(int pos, int mood)
    {
        // Button index maps to a mood code: 0 gives "sm" (Smile), 1 gives "s" (Idle), 2 gives "sd"
        // (Sad). An index outside 0 to 2 throws.
        string[] moods = { "sm", "s", "sd" };
        charectors[pos].setMood(moods[mood]);
    }

    public static void disableAllCharectorsCam()
    {
        for (int i = 0; i < charectors.Count; i++)
        {
            if (i < chCount)
            {
                GameObject character = charectors[i].getGameObject();
                var _cams = character.transform.Find("CharecotrCam").gameObject;
                for (int j = 0; j < _cams.transform.childCount; j++)
                {
                    var _childObject = _cams.transform.GetChild(j).gameObject;
                    _childObject.SetActive(false);
                }
            }
        }
    }

    /*
     *  set all charectors to look at the one at pos
     * */

    public static void allCharectorLookToOne(int pos)
    {
        if (charectors != null)
        {
            GameObject lookedAtChar = getCharector(pos).getGameObject();
            for (int i = 0; i < charectors.Count; i++)
            {
                if (i < chCount)
                {
                    GameObject curChar = charectors[i].getGameObject();
                    // The target itself is skipped. Each other spawned character has even odds of
                    // turning over a random 1 to 5 s or snapping to face it at once.
                    if (i != pos)
                    {
                        int _val = Random.Range(0, 2);
                        if (_val == 0)
                        {
                            float _time = Random.Range(1f, 5f);
                            iTween.LookTo(curChar.gameObject, lookedAtChar.transform.position, _time);
                        }
                        else
                        {
                            curChar.transform.LookAt(lookedAtChar.transform);
                        }

                    }
                }
            }
        }
    }

    public static void allCharectorLookToThirdCam(Transform cameraTran)
    {
        if (charectors != null)
        {
            for (int i = 0; i < charectors.Count; i++)
            {
                if (i < chCount)
                {
                    GameObject curChar = charectors[i].getGameObject();
                    float _time = Random.Range(1f, 5f);
                    // Using the character's own height keeps the turn flat, so characters face the
                    // camera without tilting.
                    Vector3 _lookTo = new Vector3(cameraTran.position.x, curChar.transform.position.y, cameraTran.position.z);
                    iTween.LookTo(curChar.gameObject, _lookTo, _time);
                }
            }
        }
    }

    sealed class SaveDataBinder : SerializationBinder
    {
        /// <summary>
        /// Rebuilds each type from the names stored in the file and rejects it unless isAllowed
        /// passes, so deserialization stops with a SerializationException on any other type.
        /// </summary>
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            System.Type type = System.Type.GetType(typeName + ", " + assemblyName);
            if (isAllowed(type))
            {
                return type;
            }
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }

        static bool isAllowed(System.Type type)
        {
            if (type == null)
            {
                return false;
            }
            if (type.IsArray)
            {
                return isAllowed(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return isAllowed(type.GetGenericArguments()[0]);
            }
            // Accepts primitives, strings, types from the assembly that defines CharectorObj, and
            // arrays or Lists built from these. For example, List<CharectorObj> passes through the
            // List rule and then the assembly rule.
            return type.IsPrimitive || type == typeof(string) || type.Assembly == typeof(CharectorObj).Assembly;
        }
    }

}
