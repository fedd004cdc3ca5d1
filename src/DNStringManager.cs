/*
 * Holds the active string table and looks up localized text by ID. SelectLanguage, called once at
 * startup by the state manager, picks a table from the system language and falls back to English.
 * It then forces Portuguese when the precise locale ID is "pt_BR". Lookups read curLangDict, which
 * starts as the English table.
 */
using System.Collections.Generic;
using UnityEngine;

public class DNStringManager {

    static DNStringManager gInstance = new DNStringManager();

    /// <summary>
    /// Static and public, so the table is shared by all callers; the singleton instance holds no
    /// state of its own.
    /// </summary>
    public static Dictionary<string, string> curLangDict = Strings.eng;

    public static DNStringManager GetInstance()
    {
        return gInstance;
    }

    public void SelectLanguage()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Russian:
            {
                curLangDict = Strings.rus;
                break;
            }

            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
            {
                curLangDict = Strings.ch_simple;
                break;
            }
            case SystemLanguage.French:
            {
                curLangDict = Strings.fr;
                break;
            }
            case SystemLanguage.German:
            {
                curLangDict = Strings.de;
                break;
            }
            case SystemLanguage.Italian:
            {
                curLangDict = Strings.it;
                break;
            }
            case SystemLanguage.Japanese:
            {
                curLangDict = Strings.jp;
                break;
            }
            case SystemLanguage.Portuguese:
            {
                curLangDict = Strings.pt;
                break;
            }
            case SystemLanguage.ChineseTraditional:
            {
                curLangDict = Strings.ch_traditional;
                break;
            }

            // English and Spanish are mapped explicitly; any other language falls through to
            // English.
            default:
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.English:
                        curLangDict = Strings.eng;
                        break;

                    case SystemLanguage.Spanish:
                        curLangDict = Strings.es;
                        break;

                    default:
                        curLangDict = Strings.eng;
                        break;
                }
                break;
        }

        // This runs after the switch, so a Brazilian locale overrides whatever the system language
        // chose.
        if(PreciseLocale.GetLanguageID() == "pt_BR")
        {
            curLangDict = Strings.pt;
        }
    }

    /// <summary>
    /// An empty ID gives a single space and an unknown ID comes back in brackets, so "menu_play"
    /// missing from the table shows as "[menu_play]" rather than throwing.
    /// </summary>
    public string GetString(string string_id)
    {
        if (string_id == string.Empty)
        {
            return " ";
        }
        if (curLangDict.ContainsKey(string_id) == false)
        {
            return "[" + string_id + "]";
        }
        return curLangDict[string_id];
    }
}
