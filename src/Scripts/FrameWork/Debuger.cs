/*
 * Wraps Unity's Debug.Log, LogWarning and LogError behind one static switch, EnableLog. While it
 * is false, messages of every level are dropped.
 */
using UnityEngine;

namespace FrameWork
{
    /// <summary>
    /// 日志输出，EnableLog 关闭时不输出
    /// </summary>
    public class Debuger
    {
        /// <summary>
        /// Public and static, so any code can turn logging off at run time.
        /// </summary>
        public static bool EnableLog = true;

        public static void Log(object message)
        {
            if (EnableLog)
            {
                Debug.Log(message);
            }
        }

        public static void LogWarning(object message)
        {
            if (EnableLog)
            {
                Debug.LogWarning(message);
            }
        }

        public static void LogError(object message)
        {
            if (EnableLog)
            {
                Debug.LogError(message);
            }
        }
    }
}
