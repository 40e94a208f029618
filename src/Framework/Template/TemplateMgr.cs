/*
 * Loads templates keyed by integer id from JSON held in JsonMgr and serves them by id. Each T is
 * one manager, created in the static constructor and reached through Dic. Load reads every
 * top-level key as an id, builds a Template from its object through Json2Template, and stores it.
 * It then removes the JSON from JsonMgr and registers Reload and GetData with TemplateBase under
 * the file name. Lookups that miss return false, null or an empty string rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using SimpleJson;

namespace FrameWork
{

    /// <summary>
    /// ¸÷ÖÖÄ£°å¹ÜÀíÆ÷
    /// </summary>
    /// <typeparam name="T">Ä£°å¹ÜÀíÆ÷</typeparam>
    /// <typeparam name="Template">Ä£°åÀà¶¨Òå</typeparam>
    public class TemplateMgr<T, Template> where T : new() where Template : class, ITemplate, new()
    {
        /// <summary>
        /// One per closed generic type, so each T, Template pair has its own manager.
        /// </summary>
        private static readonly T m_instance;

        /// <summary>
        /// Set by Load and reused by Reload; while it is still null, Reload passes null to Load,
        /// which throws.
        /// </summary>
        protected string mPathName;
        static TemplateMgr()
        {
            // A value-type T gets its default value; a reference type gets a new T.
            m_instance = (default(T) != null) ? default(T) : new T();
        }

        protected Dictionary<int, Template> m_templates = new Dictionary<int, Template>();

        public static T Dic
        {
            get { return m_instance; }
        }

        public  virtual void Reload()
        {
            // This only refills if JsonMgr holds the name again, because Load deletes the JSON
            // after reading it; otherwise Load logs an error and leaves the templates as they
            // were.
            Load(mPathName);
        }

        /// <summary>
        /// ´ÓÎÄ¼þÖÐ¼ÓÔØÄ£°åÊý¾Ý
        /// </summary>
        /// <param name="name">ÎÄ¼þÃû³Æ</param>
        protected void Load(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new Exception("The Json file is null");
            }

            mPathName = name;

            JsonObject js = Singleton<JsonMgr>.Instance().Get(name);

            if (js == null)
            {
                Debuger.LogError("@ERROR:Could Not Find Json in JsonMgr" + name);
                return;
            }

            // Each key is the id as a string, e.g. "1001" becomes 1001; a non-numeric key makes
            // Convert.ToInt32 throw, and a value that is not a JsonObject makes the cast throw.
            foreach (string key in js.Keys)
            {
                JsonObject tmp = (JsonObject)js[key.ToString()];
                if (tmp != null)
                {
                    Template t = Json2Template(Convert.ToInt32(key), tmp);

                    if (t != null)
                    {
                        // Ids already stored are overwritten, but ids missing from this file stay,
                        // since the dictionary is never cleared here.
                        m_templates[Convert.ToInt32(key)] = t;
                    }
                }
            
            }
            Singleton<JsonMgr>.Instance().Delete(name);

            //·Ç³£½¹¼±£¬µ÷ÕûÎòÌåµÄ³õÊ¼»¯ÏµÍ³£¡£¡£¡£¡£¡
            TemplateBase.Register(name, Reload);
            TemplateBase.Register(name, GetData);
        }
        /// <summary>
        /// ½«ÊÖ¶¯¶ÁÈ¡µÄjson Ìí¼Óµ½ template dic
        /// </summary>
        /// <param name="tempalteId">Î¨Ò»Ê¶±ðºÅ</param>
        /// <param name="templateJson">Json ÎÄ¼þ</param>
        public void AddIntoDic(int tempalteId, JsonObject templateJson)
        {
            Template t = Json2Template(tempalteId, templateJson);

            if (t != null)
            {
           
                if (m_templates.ContainsKey(tempalteId))
                {
                    m_templates[(int)tempalteId] = t;
                }
                else
                {
                    m_templates.Add(tempalteId, t);
                }
            }
        }

        /// <summary>
        /// ×ª»¯Ä£°åº¯Êý
        /// </summary>
        /// <param name="templateId">Ä£°åId</param>
        /// <param name="templateJson">Ä£°åJson</param>
        /// <returns></returns>
        protected virtual Template Json2Template(int templateId,JsonObject templateJson)
        {
            Template template = new Template();
            template.Analysic(templateId, templateJson);
            return template;
        }

        /// <summary>
        /// ²éÕÒÒ»¸öÄ£°åÊÇ·ñ´æÔÚ
        /// </summary>
        /// <param name="templateId">Ä£°åid</param>
        /// <returns>ÊÇ·ñ´æÔÚ</returns>
        public bool CheckID(int templateId)
        {
            return m_templates.ContainsKey(templateId);
        }

        /// <summary>
        /// ²éÕÒÄ£°åÊÇ·ñ´æÔÚÊÇ·ñ´æÔÚ£¬Èç¹û´æÔÚ£¬Ôò°Ñt¸³ÖµÎªÄ£°å¶ÔÏó
        /// </summary>
        /// <param name="templateId">Ä£°åid</param>
        /// <param name="t">Èç¹û´æÔÚÔòÎª¸Ã¶ÔÏó</param>
        /// <returns></returns>
        public bool CheckAndGet(int templateId, ref Template t)
        {
            if (m_templates.ContainsKey(templateId))
            {
                t = m_templates[templateId];
                return true;
            }
            return false;
        }

        /// <summary>
        /// »ñÈ¡È«²¿Ä£°åÊý¾Ý
        /// </summary>
        /// <returns>È«²¿Ä£°åÊý¾Ý</returns>
        public List<Template> GetTotalDic
        {
            get
            {
                // A new list is built on each read, so changing it does not touch the stored
                // templates.
                List<Template> ts = new List<Template>(m_templates.Values);
                return ts;
            }
        }

        /// /// <summary>
        /// »ñÈ¡Ä£°åÊýÁ¿
        /// </summary>
        public int Count
        {
            get { return m_templates.Count; }
        }

        /// <summary>
        /// Í¨¹ýÄ£°åÌõÄ¿id¶à·¾£¬©ÄÃ·¨
        /// </summary>
        /// <param name="id">Ä£°åÌõÄ¿Id</param>
        /// <returns>Ä£°åÌõÄ¿¶ÔÏó</returns>
        public Template this[int id]
        {
            get
            {
                if(m_templates.ContainsKey(id)){
                return m_templates[id];
                }
                return null;
            }
        }

        /// <summary>
        /// Lists every public and non-public instance property of the stored template's runtime
        /// type as a newline followed by name, space and value; e.g. ID=5 and Name="x" give a
        /// newline, "ID 5", a newline, "Name x". An unknown id gives an empty string.
        /// </summary>
        public string GetData(int id)
        {
            if (m_templates.ContainsKey(id))
            {
                Template template = m_templates[id];
                Type type = template.GetType();
                const BindingFlags bindingFlags = BindingFlags.GetProperty | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
                PropertyInfo[] infos = type.GetProperties(bindingFlags);
                string s = string.Empty;

                foreach (var info in infos)
                {
                    s += "\n" + info.Name + " " + info.GetValue(template, null);
                }

                return s;
            }
            return string.Empty;
        }


        /// <summary>
        /// Í¨¹ýÄ£°åÌõÄ¿id¶à·¾£¬©ÄÃ·¨
        /// </summary>
        /// <param name="id">Ä£°åÌõÄ¿Id</param>
        /// <param name="defaultValue">È±Ê¡Ä£°åÌõÄ¿Id</param>
        /// <returns>Ä£°åÌõÄ¿¶ÔÏó</returns>
        public Template this[int id, int defaultValue]
        {
            get
            {
                if (m_templates.ContainsKey(id))
                {
                    return m_templates[id];
                }
                else if (m_templates.ContainsKey(defaultValue))
                {
                    return m_templates[defaultValue];
                }
                return null;
            }
        }
    }
}
