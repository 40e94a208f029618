/*
 * Detects and masks banned words in text. LoadWordFile must run first: it splits the word list on
 * commas and line breaks and groups the words by their first character. CheckString and Filter
 * then compare only the words whose first character appears in the input. CheckString reports
 * whether any word occurs, and Filter replaces each matched word with asterisks of the same
 * length.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using System.Text;
using System;

public class SensitiveWordMgr : Singleton<SensitiveWordMgr>
{
    private Dictionary<char, IList<string>> keyDict;     //关键字集合

    public void LoadWordFile(string s)
    {
        HandleKeyWords(s);
    }

    public bool CheckString(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return false;
        }

        // Each character that starts some word triggers a search for that word anywhere in the
        // text. Example: for "abc", the 'b' bucket finds "bc".
        foreach (var c in name)
        {
            if (keyDict.ContainsKey(c))
            {
                foreach (var s in keyDict[c])
                {
                    if (name.Contains(s))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public string Filter(string name)
    {
        return selfFilter(name);
    }

    private void HandleKeyWords(string text) //处理关键字
    {
        if (string.IsNullOrEmpty(text))
        {
            keyDict = new Dictionary<char, IList<string>>();
            return;
        }

        // Empty pieces are dropped by the split. Whitespace-only pieces are skipped below, but
        // other entries are stored untrimmed.
        string[] keys = text.Split(",\n\r".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        keyDict = new Dictionary<char, IList<string>>(keys.Length / 4);

        foreach (var key in keys)
        {
            if (string.IsNullOrEmpty(key.Trim()))
            {
                continue;
            }

            if (keyDict.ContainsKey(key[0]))
            {
                keyDict[key[0]].Add(key);
            }
            else
            {
                keyDict.Add(key[0], new List<string> { key });
            }
        }
    }

    private string selfFilter(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return string.Empty;
        }

        int strLen = str.Length;
        StringBuilder result = new StringBuilder(strLen);
        bool bool_ismatch = true; //是否匹配

        for (int i = 0; i < strLen; i++)
        {
            if (keyDict.ContainsKey(str[i]))
            {
                // Words are tried in list order and the first full match wins. If "ab" is listed
                // before "abc", only two characters of "abc" are masked.
                foreach (var sen in keyDict[str[i]])
                {
                    bool_ismatch = true;

                    int j = i;

                    foreach (var c in sen)
                    {
                        // A word that runs past the end of the string counts as a mismatch.
                        if (j < strLen)
                        {
                            if (c == str[j++])
                            {
                                continue;
                            }
                        }

                        bool_ismatch = false;
                        break;
                    }

                    if (bool_ismatch)
                    {
                        // Moves i to the last matched character, so the loop's i++ resumes right
                        // after the word. Example: "a bad day" with "bad" gives "a *** day".
                        i += sen.Length - 1;
                        result.Append('*', sen.Length);
                        break;
                    }
                }

                // When the bucket exists but no word matched here, the character is kept as is.
                if (!bool_ismatch)
                {
                    result.Append(str[i]);
                }
            }
            else
            {
                result.Append(str[i]);
            }
        }

        return result.ToString();
    }
}
