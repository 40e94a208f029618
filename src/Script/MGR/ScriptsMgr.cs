/*
 * Declares an empty singleton with no members of its own.
 */
using FrameWork;
using UnityEngine;

public class ScriptsMgr : Singleton<ScriptsMgr>
{
    
}
