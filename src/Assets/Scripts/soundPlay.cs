/*
 * One-shot AudioSource player that survives scene loads and returns itself to
 * MusicMngr.DestroySound once playback ends. Play sets clip, loop and volume; with sounds off it
 * plays at zero volume, so the end-of-play release still runs.
 */
using UnityEngine;
using FrameWork;

public class SoundPlay : MonoBehaviour {

	private AudioSource mAudio;

	void Awake(){
		mAudio = gameObject.GetComponent<AudioSource>();

		DontDestroyOnLoad(gameObject);

	}
  
	//@为播放声音
	//@clip 声音的节点
	//@isLoop 是否循环
	//@volume 播放时的音量
	public void Play(AudioClip clip, bool isLoop, float volume){

		// A null clip is handed back at once.
		if (clip == null) {
            Debuger.Log("@SoundPlay, clip null!");
			ObjDestroy ();
			return;
		}
		
		//@初始化AudioClip
		mAudio.clip = clip;
		mAudio.loop = isLoop;

		//@如果关闭音效
		if (!MusicMngr.Instance().isPlayingSound) {
			mAudio.volume = 0f;
		}
		else{
		mAudio.volume = volume;
		}

		mAudio.Play();

	}

	void Update(){

		if (mAudio.mute == true) {
			mAudio.mute = false;
		}

		//@声音播放结束，释放对象
		if (!mAudio.isPlaying) {
			ObjDestroy();
		}


	}

	//@实例释放，可在此执行一些释放时的逻辑
	public void ObjDestroy(){
		
		mAudio.Stop();
		
		MusicMngr.Instance().DestroySound(this);

	}

}
