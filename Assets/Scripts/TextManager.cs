using System;
using System.IO;
using System.Collections;
using UnityEngine;

public class TextManager : MonoBehaviour
{
    static TextManager instance;

    TextManager() {}

    public static Hashtable LoadLevelLanguage()
    {
        // The language is appended directly to the scene name, e.g. scene "Level1" with language
        // "EN" reads StreamingAssets/Level1EN.txt.
        string fullpath = (Application.dataPath + "/StreamingAssets/" + Application.loadedLevelName + GameManager.instance.language + ".txt");
        return ReadFile(fullpath);
    }

    public static Hashtable LoadCharacterLanguage(string character)
    {
        string fullpath = (Application.dataPath + "/StreamingAssets/" + character + GameManager.instance.language + ".txt");

        return ReadFile(fullpath);
    }

    /// <summary>
    /// Any failure is only logged. The caller gets an empty table, or the entries read before the
    /// error.
    /// </summary>
    public static Hashtable ReadFile(string fullpath)
    {
        Hashtable texttable = new Hashtable();

        try
        {
            // Create an instance of StreamReader to read from a file.
            // The using statement also closes the StreamReader.
            using (StreamReader sr = new StreamReader(fullpath))
            {
                String line;

                string key = null;
                string text = null;

                int lineNumber = 1;
                // Read lines from the file until the end of 
                // the file is reached; odd lines are keys, even lines are texts.
                while ((line = sr.ReadLine()) != null)
                {
                    // Blank lines count as lines, so one stray blank line swaps keys and texts for
                    // the rest of the file. A trailing key with no text is dropped.
                    if (lineNumber % 2 == 0)
                    {
                        text = line;
                    }
                    else
                    {
                        key = line;
                    }
                    if (text != null && key != null)
                    {
                        // A repeated key makes Add throw, which ends reading. Entries added before
                        // it are kept.
                        texttable.Add(key, text);
                        text = null;
                        key = null;

                    }
                    lineNumber++;


                }
                sr.Close();
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("levelFile Error: " + e.Message);
        }

        return texttable;
    }  

}
