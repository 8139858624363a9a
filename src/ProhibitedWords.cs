/*
 * Finds a forbidden word inside a string. CreateFilterData loads the Forbidden text resource, one
 * word per line, into a static set and records the longest word length. IsContainsProhibitedWords
 * builds that set on first use, then looks up every substring no longer than that length.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProhibitedWords
{
    static private Dictionary<string, string> _dicFilter = new Dictionary<string, string>();
    static private int maxRange = 0;

    static public void CreateFilterData()
    {
        _dicFilter.Clear();

        TextAsset txtasset = Resources.Load("Forbidden", typeof(TextAsset)) as TextAsset;
        string[] words = txtasset.text.Split('\n');

        for(int i = 0; i < words.Length; i++)
        {
            // Trim also strips a trailing '\r' from CRLF lines. The duplicate check is needed
            // because Dictionary.Add throws on a repeated key.
            string s = words[i].Trim();
            if (_dicFilter.ContainsKey(s)) continue;

            _dicFilter.Add(s, null);
            if(maxRange < s.Length) maxRange = s.Length;
        }

        Resources.UnloadAsset(txtasset);
        txtasset = null;
    }

    static public string IsContainsProhibitedWords(string str)
    {
        if(_dicFilter.Count == 0) CreateFilterData();

        Dictionary<string, string> dicFind = new Dictionary<string, string>();
        
        for(int i = 0; i < str.Length; i++)
        {
            for(int len = str.Length - i; len > 0; len--)
            {
                string s = str.Substring(i, len);
                // For "abcd" with maxRange 2, the kept substrings are ab, a, bc, b, cd, c and d.
                if(s.Length > maxRange) continue;
                if(dicFind.ContainsKey(s)) continue;
                dicFind.Add(s, null);
            }
        }

        Dictionary<string, string>.Enumerator dicenum = dicFind.GetEnumerator();
        while(dicenum.MoveNext()) {
            // Lookups are exact and case-sensitive, and the string.Empty below means no match was
            // found.
            if(_dicFilter.ContainsKey(dicenum.Current.Key)) {
                return dicenum.Current.Key;
            }
        }

        dicFind.Clear();

        return string.Empty;
    }
}
