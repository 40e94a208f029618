/*
 * Keeps two static tables keyed by a string, which TemplateMgr fills with the file name it loaded:
 * one maps to a reload Action, the other to a LoadData delegate that turns an index into a string.
 */
using System;
using System.Collections.Generic;
namespace FrameWork
{
///template´¦Àí£¬keyÎªlocationÐÅÏ¢£¬valueÎª´¦Àíº¯Êý
    public class TemplateBase
    {
        private static Dictionary<string, Action> Dic = new Dictionary<string, Action>();

        public static void Register(string s, Action o)
        {
            // The first non-null entry for a key wins; later Register calls for that key are
            // ignored, though a null entry can be replaced.
            if (Dic.ContainsKey(s) && Dic[s] != null)
            {
                return;
            }
            else
            {
                Dic[s] = o;
            }
        }

        public static void Reload(string s)
        {
            if (Dic.ContainsKey(s) && Dic[s] != null)
            {
                Dic[s]();
            }
        }

        private static Dictionary<string, LoadData> LoadDic = new Dictionary<string, LoadData>();

        public static void Register(string s, LoadData o)
        {
            if (LoadDic.ContainsKey(s) && LoadDic[s] != null)
            {
                return;
            }
            else
            {
                LoadDic[s] = o;
            }
        }

        public static string LoadData(string s, int index)
        {
            if (LoadDic.ContainsKey(s) && LoadDic[s] != null)
            {
                return LoadDic[s](index);
            }
            // Returned when no delegate is registered for the key, so callers get a marker string
            // rather than an exception.
            return "@ERROR";
        }

    } 
}
