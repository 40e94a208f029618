/*
 * Shows or hides this object when the fish-sync notify carries a bool, and hides it when the
 * player quits the room. Awake hides the object but registers both handlers first.
 */
using UnityEngine;

public class UISynchroningFishView : MonoBehaviour {

    void Awake()
    {
        if (gameObject.activeInHierarchy)
        {
            gameObject.SetActive(false);
        }
        Singleton<GameMgr>.Instance().Register(FrameWork.UIGameMsgType.UINotify_Synchroning_Fishs,this, OnSynchroning);       
        Singleton<GameMgr>.Instance().Register(FrameWork.UIGameMsgType.UINotify_Player_Quit_Room,this, OnQuit);
    }

    private void OnQuit(object obj)
    {
        if(gameObject.activeInHierarchy){
            gameObject.SetActive(false);
        }
    }

    private void OnSynchroning(object obj)
    {
        if (obj == null)
        {
            return;
        }
        
        // The payload must be a bool. A null payload leaves visibility unchanged.
        gameObject.SetActive((bool)obj);
    }
}
