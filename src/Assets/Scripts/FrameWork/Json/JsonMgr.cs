/*
 * Caches parsed JSON objects by name in the inherited GameData store, loading a TextAsset from
 * Resources under Json/ the first time a name is asked for.
 */
using SimpleJson;
using UnityEngine;
using FrameWork;

namespace FrameWork
{
    /// <summary>
    /// Json数据管理类
    /// </summary>
    class JsonMgr : GameData<JsonMgr, string, JsonObject>
    {
        public void AddJson(string name, string JsonStr)
        {
            try
            {
                JsonObject result = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(JsonStr);
                if (result != null) Add(name, result);
            }
            catch
            {
                // A parse or cast failure, such as a top-level array, logs the raw text and adds
                // nothing.
                Debuger.Log(JsonStr);
                Debuger.LogError(name + "  Json文件加载错误");
            }
        }

        public override JsonObject Get(string name)
        {
            if (!string.IsNullOrEmpty(name) && !Check(name))
            {
                Debuger.Log("Read Local Json File:" + name);
                AddJson(name, Resources.Load<TextAsset>("Json/" + name).text);
            }
            return data[name];
        }
    }
}
