/*
 * Loads Unity scenes asynchronously in two phases. AsyncLoading clears game-wide UI, clock and
 * back-stack state, frees assets and starts the load with activation held back. GotoNextScene
 * waits for the load to reach 0.9, lets the scene activate and then runs the caller's callback.
 * LoadSceneRightNow chains both phases, while LoadScene runs only the first, so the new scene
 * stays inactive until ReadyEnterNextScene is called.
 */
using System;
using System.Collections;
using FrameWork;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoadManager : MonoSingleton<SceneLoadManager>
{

    /// <summary>
    /// Operation of the latest load; it is replaced on each call and exposed through GetCurAsync.
    /// </summary>
    private AsyncOperation m_async;
    private string m_sceneName;

    public AsyncOperation GetCurAsync
    {
        get { return m_async; }
    }

    public void LoadScene(string sceneName,Action action = null)
    {
        m_sceneName = sceneName;
        StartCoroutine(AsyncLoading());
    }

    /// <summary>
    /// 立马加载新场景，会打断任何方法
    /// </summary>
    /// <param name="sceneName"></param>
    /// <param name="action"></param>
    /// <returns></returns>
    public bool LoadSceneRightNow(string sceneName, Action  action = null,bool needSkip = true)
    {
        // Returns false and does nothing when the target is already the active scene.
        if (SceneManager.GetActiveScene().name == sceneName)
        {
            Debuger.Log("@Log:Already In " + sceneName);
            return false;
        }

        UIActionBase.ClearAction();

        if (needSkip)
        {
            MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UISKIP).GetComponent<UISkip>().Set(false);
        }
       
        m_sceneName = sceneName;
        // StartCoroutine runs AsyncLoading up to its first yield immediately, so m_async is
        // assigned before GotoNextScene begins polling it.
        StartCoroutine(AsyncLoading());
        ReadyEnterNextScene(action);
        
        return true;
    }

    IEnumerator  AsyncLoading()
    {

        MonoSingleton<PlayerHandleGet>.Instance().UpLoad(EN_PLAYER_HANDLE_TYPE.ChangSceneStart, m_sceneName.ToString());

        

        Clock.StopAllClock(new EN_CLOCK_TYPE[] { EN_CLOCK_TYPE.ROOKIE });
        MonoSingleton<BackEventMgr>.Instance().ClearStack();
        UIPopBase.ClearAction();
        UIPanelControllor.Clear();
        UIPopView.Count = 0;
        MonoSingleton<ResourceMgr>.Instance().ResoureceGC();
        m_async = SceneManager.LoadSceneAsync(m_sceneName);
        // With activation off, Unity holds progress at 0.9 until allowSceneActivation is set true.
        m_async.allowSceneActivation = false; 
        yield return null;
    }

    public void  ReadyEnterNextScene( Action action = null)
    {
        StartCoroutine(GotoNextScene(action));
    }


    IEnumerator GotoNextScene(Action action = null)
    {

        yield return new WaitUntil(() => m_async.progress >= 0.9F);
        FrameWork.TimeDebug.Log("完成更新检查,进入下一场景，时间：{0}");
        NGUIDebug.Log(m_sceneName + " Check Down,Start Enter Next Scene。。。。");
        m_async.allowSceneActivation = true;

        MonoSingleton<PlayerHandleGet>.Instance().UpLoad(EN_PLAYER_HANDLE_TYPE.ChangSceneSuccess, m_sceneName.ToString());
        yield return null;
        // The callback runs one frame after activation is allowed.
        if (action != null)
        {
            action();
        }
    }
    

   

}
