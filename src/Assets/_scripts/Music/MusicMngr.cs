/*
 * Plays background music and pooled sound effects from one persistent instance. Instance() finds
 * or creates that object, and Awake loads the SoundPlay prefab and reads the sound and music
 * switches from SetMgr. Each effect call spawns a SoundPlay from the SoundPool pool and starts it.
 * It then records the sound in one of three capped lists and in the per-type dictionary, and
 * DestroySound removes it from all of them before despawning it. Background music uses the
 * object's own AudioSource and is muted by volume rather than stopped when music is switched off.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using FrameWork;

public class MusicMngr : MonoBehaviour
{
    #region
    /// <summary>
    /// Singleton reference, set either by Awake on the first MusicMngr to wake or by
    /// CreateInstance.
    /// </summary>
    protected static MusicMngr _instance;

    //声音容器
    Transform mSoundPrefab;
    /// <summary>
    /// Gates every effect method: when false they return at once, and SetMusicFxOnOff(false) also
    /// clears sounds already playing.
    /// </summary>
    public bool isPlayingSound = false;  //正在播放声音
    /// <summary>
    /// Does not stop the music; it only decides whether the background AudioSource plays at volume
    /// 1 or 0.
    /// </summary>
    public bool isPlayingBGM = false;     //正在播放BGM

    //被写入的音乐组件
    AudioSource mGameAudio;
    /// <summary>
    /// Type of the background track last started successfully; PlayBGM skips a repeat request for
    /// it and releases its cached clip before loading another.
    /// </summary>
    EN_MUSIC_TYPE mlLastBGM;
    //解说界面上语言播报的音乐数组
    EN_MUSIC_TYPE[] mGameSoundClip = new EN_MUSIC_TYPE[] { 
            EN_MUSIC_TYPE.MUSIC_001_FISH_SPECH, EN_MUSIC_TYPE.MUSIC_002_FISH_SPECH, EN_MUSIC_TYPE.MUSIC_003_FISH_SPECH,EN_MUSIC_TYPE.MUSIC_004_FISH_SPECH, EN_MUSIC_TYPE.MUSIC_005_FISH_SPECH, EN_MUSIC_TYPE.MUSIC_006_FISH_SPECH,
            EN_MUSIC_TYPE.MUSIC_007_FISH_SPECH, EN_MUSIC_TYPE.MUSIC_008_FISH_SPECH, EN_MUSIC_TYPE.MUSIC_009_FISH_SPECH,EN_MUSIC_TYPE.MUSIC_010_FISH_SPECH, EN_MUSIC_TYPE.MUSIC_011_FISH_SPECH, EN_MUSIC_TYPE.MUSIC_012_FISH_SPECH,
            EN_MUSIC_TYPE.MUSIC_013_FISH_SPECH, EN_MUSIC_TYPE.MUSIC_014_FISH_SPECH, EN_MUSIC_TYPE.MUSIC_015_FISH_SPECH,EN_MUSIC_TYPE.MUSIC_016_FISH_SPECH, EN_MUSIC_TYPE.MUSIC_017_FISH_SPECH, EN_MUSIC_TYPE.MUSIC_018_FISH_SPECH,
            EN_MUSIC_TYPE.MUSIC_019_FISH_SPECH, EN_MUSIC_TYPE.MUSIC_020_FISH_SPECH, EN_MUSIC_TYPE.MUSIC_021_FISH_SPECH,EN_MUSIC_TYPE.MUSIC_022_FISH_SPECH, EN_MUSIC_TYPE.MUSIC_023_FISH_SPECH, EN_MUSIC_TYPE.MUSIC_024_FISH_SPECH,
            EN_MUSIC_TYPE.MUSIC_025_FISH_SPECH, EN_MUSIC_TYPE.MUSIC_026_BOSSLANBIRD_SPECH, EN_MUSIC_TYPE.MUSIC_027_BOSSHAILANG_SPECH,
            EN_MUSIC_TYPE.MUSIC_028_BOSSNUYU_SPECH, EN_MUSIC_TYPE.MUSIC_029_BOSSDRAGON_SPECH, EN_MUSIC_TYPE.MUSIC_030_BOSSLANBIRD_SWIM,
            EN_MUSIC_TYPE.MUSIC_031_BOSSHAILANG_SWIM,EN_MUSIC_TYPE.MUSIC_032_BOSSNUYU_SWIM,EN_MUSIC_TYPE.MUSIC_033_BOSSDRAGON_SWIM
        };
    //黑色旋风BOOS战时播报的语音音乐
    EN_MUSIC_TYPE[] mGameBossSoundClip = new EN_MUSIC_TYPE[] {
            EN_MUSIC_TYPE.MUSIC_001_NMW_SKILL, EN_MUSIC_TYPE.MUSIC_002_NMW_SKILL, EN_MUSIC_TYPE.MUSIC_003_NMW_SKILL, 
            EN_MUSIC_TYPE.MUSIC_004_NMW_DROP, EN_MUSIC_TYPE.MUSIC_005_NMW_DEATH, EN_MUSIC_TYPE.MUSIC_006_NMW_DEFEAT,
            EN_MUSIC_TYPE.MUSIC_007_FISH_SPECH, EN_MUSIC_TYPE.MUSIC_008_NMW_SPECH, EN_MUSIC_TYPE.MUSIC_009_NMW_SPECH,
            EN_MUSIC_TYPE.MUSIC_010_NMW_SPECH, EN_MUSIC_TYPE.MUSIC_011_NMW_SPECH, EN_MUSIC_TYPE.MUSIC_012_NMW_SPECH,
            EN_MUSIC_TYPE.MUSIC_013_NMW_SPECH, EN_MUSIC_TYPE.MUSIC_014_MRY_SPECH, EN_MUSIC_TYPE.MUSIC_015_MRY_SPECH,
            EN_MUSIC_TYPE.MUSIC_016_MRY_SPECH, EN_MUSIC_TYPE.MUSIC_017_MRY_SPECH, EN_MUSIC_TYPE.MUSIC_018_MRY_SPECH,
            EN_MUSIC_TYPE.MUSIC_019_MRY_SPECH
        };
    /// <summary>
    /// The play methods cap each of these three lists at 15. They hold UI sounds, fish and boss
    /// voice lines, and special sounds, which are the five cues picked out in PlayUISound plus
    /// everything played by name through Play.
    /// </summary>
    List<SoundPlay> mSoundUIList = new List<SoundPlay>();
    /// <summary>
    /// Shared by PlayFishGameSound and PlayBossGameSound, so both count against one cap.
    /// </summary>
    List<SoundPlay> mSoundFishList = new List<SoundPlay>();
    List<SoundPlay> mSoundSpecialList = new List<SoundPlay>();
    //按音效类型管理的音效列表
    public Dictionary<string, List<SoundPlay>> regualerSound = new Dictionary<string, List<SoundPlay>>();
    
    #endregion

    #region
    /// <summary>
    /// Once true, CreateInstance no longer searches for or instantiates a manager.
    /// </summary>
    protected static bool isInstance = false;
    /// <summary>
    /// Makes sure an instance exists before returning it; outside play mode, with none assigned, it
    /// returns null.
    /// </summary>
    public static MusicMngr Instance()
    {
        CreateInstance();
        return _instance;
    }

    static void CreateInstance()
    {
        // An instance already assigned by Awake marks the singleton as ready without a search.
        if (null != _instance){isInstance = true;}

        if (!isInstance)
        {
            // Calls made in the editor outside play mode must not create scene objects.
            if (!Application.isPlaying){return;}

            if (null == _instance)
            {
                // A MusicMngr already in the loaded scenes is reused before the UIMgr prefab is
                // instantiated.
                _instance = FindObjectOfType(typeof(MusicMngr)) as MusicMngr;

                if (null == _instance)
                {
                    _instance = (Instantiate(MonoSingleton<UIMgr>.Instance().GetPrefab(EN_UI_TYPE.MUSICMNGR)) as GameObject).GetComponent<MusicMngr>();
                }
            }
            // Keeps the manager, its AudioSource and its lists alive across scene loads.
            DontDestroyOnLoad(_instance);
            isInstance = true;
        }
    }
    #endregion

    void Awake()
    {
        // Only the first instance to wake claims the singleton; later ones still set up their own
        // fields.
        if (MusicMngr._instance == null)
        {
            _instance = this;
        }

        mGameAudio = GetComponent<AudioSource>();
        mSoundUIList.Clear();
        mSoundFishList.Clear();
        mSoundSpecialList.Clear();
        // Needs a GameObject named SoundPlay under a Resources folder; every effect spawn clones
        // this transform.
        mSoundPrefab = (Resources.Load("SoundPlay") as GameObject).transform;

        // The starting switch states come from the stored settings that SetMusicOnOff and
        // SetMusicFxOnOff save.
        isPlayingSound = Singleton<SetMgr>.Instance().Get(Toggle.Sound);
        isPlayingBGM = Singleton<SetMgr>.Instance().Get(Toggle.Music);
    }

    /// <summary>
    /// 根据音乐类型将音乐放入到一个字典队列中进行管理
    /// </summary>
    /// <param name="soundType"></param>
    /// <param name="sound"></param>
    private void AddIntoMusicDic(string soundType, SoundPlay sound, bool isLoop = false)
    {
        // Creates the per-type list on first use so the Add below has a list to go into.
        if (!regualerSound.ContainsKey(soundType))
        {
            regualerSound[soundType] = new List<SoundPlay>();
        }
        if (isLoop && regualerSound[soundType] != null)//如果是循环播放，则先停止之前的同类音效
        {
            // Destroys every earlier sound of this type first, so the new looping sound ends up as
            // the only entry under its type.
            StopSound(soundType);
        }
        regualerSound[soundType].Add(sound);
    }

    /// <summary>
    /// 将音乐开关的状态存储到数据库中
    /// </summary>
    /// <param name="togglekey"></param>
    /// <param name="toggle"></param>
    void SaveToggleDB(Toggle togglekey, bool toggle)
    {
        Singleton<SetMgr>.Instance().SaveToggleDB(togglekey, toggle);
    }

    /// <summary>
    /// 当鱼解说在屏幕中
    /// </summary>
    /// <param name="fishType"></param>
    public void PlayRandomWordsByFish(FishType fishType)
    {
        if (!isPlayingSound) return;

        FishTemplate fish = TemplateMgr<FishTemplateMgr, FishTemplate>.Dic[(int)fishType, 1];
        // Only fish whose FishExpMin is at least 10 get a voice line; e.g. 8 plays nothing and 10
        // does.
        if (fish.FishExpMin < 10) return;

        // The int overload of Random.Range excludes its upper bound, so only indices 0 to 23 of
        // mGameSoundClip are picked here.
        PlayFishGameSound(mGameSoundClip[UnityEngine.Random.Range(0, 24)]);
    }

    /// <summary>
    /// 当鱼死亡之时
    /// </summary>
    /// <param name="fishType"></param>
    public void PlayAllKindsOfDieFish(FishType fishType)
    {
        if (!isPlayingSound) return;
        // The ranges do not overlap, so their order does not matter. Types 1 to 9 play the small
        // coin sound, and 10 to 18, 21 to 24, 25 to 51 and 61 to 62 play the larger one. Any other
        // value, for example 19 or 55, plays nothing.
        if ((int)fishType >= 1 && (int)fishType <= 9)
        {
            PlayUISound(EN_MUSIC_TYPE.MUSIC_006_GOLDLITTLE);
        }
        else if ((int)fishType >= 10 && (int)fishType <= 18)
        {
            PlayUISound(EN_MUSIC_TYPE.MUSIC_007_GOLDMUCH);
        }
        else if ((int)fishType >= 21 && (int)fishType <= 24)
        {
            PlayUISound(EN_MUSIC_TYPE.MUSIC_007_GOLDMUCH);
        }
        else if ((int)fishType >= 61 && (int)fishType <= 62)
        {
            PlayUISound(EN_MUSIC_TYPE.MUSIC_007_GOLDMUCH);
        }
        else if ((int)fishType >= 25 && (int)fishType <= 51)
        {
            PlayUISound(EN_MUSIC_TYPE.MUSIC_007_GOLDMUCH);
        }
    }

    /// <summary>
    /// 当黑色旋风BOSS出现时的语音提示
    /// </summary>
    public void PlayRandomWordsByNmw()
    {
        // Picks index 8 or 9, since the upper bound is excluded; the effect switch is checked
        // inside PlayBossGameSound.
        PlayBossGameSound(mGameBossSoundClip[UnityEngine.Random.Range(8, 10)]);
    }
    /// <summary>
    /// 当Mry出现时的语音提示
    /// </summary>
    public void PlayRandomWordsByMry()
    {
        // Picks index 13 or 14 of mGameBossSoundClip.
        PlayBossGameSound(mGameBossSoundClip[UnityEngine.Random.Range(13, 15)]);
    }

    //捕获鱼的音效
    public void PlayFishCaught(FishType fishType)
    {
        if (!isPlayingSound) return;
        FishTemplate fish = TemplateMgr<FishTemplateMgr, FishTemplate>.Dic[(int)fishType, 1];
        // FishExpMin chooses the tier: below 10 is small, 10 to 199 is middle, and 200 and up is
        // big; e.g. 150 plays the middle sound.
        if (fish.FishExpMin < 10)
        {
            PlayUISound(EN_MUSIC_TYPE.MUSIC_025_SMALLFISHCAUGHT);
        }
        else if (fish.FishExpMin < 200)
        {
            PlayUISound(EN_MUSIC_TYPE.MUSIC_026_MIDDLEFISHCAUGHT);
        }
        else
        {
            PlayUISound(EN_MUSIC_TYPE.MUSIC_027_BIGFISHCAUGHT);
        }
    }

    public void Play(string music, bool isLoop = false)
    {
        if (!isPlayingSound) return;
        if (string.IsNullOrEmpty(music)) return;

        // At 15 or more special sounds, ObjDestroy is called on the oldest before spawning; this
        // method does not take it out of the list itself.
        if (mSoundSpecialList.Count >= 15) { mSoundSpecialList[0].ObjDestroy(); }

        SoundPlay play = PoolManager.Pools["SoundPool"].Spawn(mSoundPrefab).GetComponent<SoundPlay>();
        // Loads the clip by its string name through the string overload of Create and always plays
        // it at full volume.
        play.Play(ResLoadManager<EN_MUSIC_TYPE, AudioClip>.Create(music), isLoop, 1f);
        // Inserting at Count appends the sound, so index 0 stays the oldest entry for the cap
        // check.
        mSoundSpecialList.Insert(mSoundSpecialList.Count, play);
    }

    /// <summary>
    /// 播放游戏操作相关音乐，开始游戏，双击操作等等
    /// </summary>
    /// <param name="type"></param>
    /// <param name="isLoop"></param>
    public void PlayUISound(EN_MUSIC_TYPE type, bool isLoop = false)
    {
        if (!isPlayingSound) return;
        // MUSIC_000 makes every effect method, and PlayBGM too, do nothing.
        if (type == EN_MUSIC_TYPE.MUSIC_000) return;

        if (mSoundUIList.Count >= 15) { mSoundUIList[0].ObjDestroy(); }
        // Both caps are checked before spawning because the target list is only chosen after the
        // clip starts.
        if (mSoundSpecialList.Count >= 15) { mSoundSpecialList[0].ObjDestroy(); }

        float volumn = 1.0f;
        // These three types play at half volume; every other type plays at 1.
        if (type == EN_MUSIC_TYPE.MUSIC_015_NORMALNET || type == EN_MUSIC_TYPE.MUSIC_016_VIPNET||type == EN_MUSIC_TYPE.MUSIC_012_PAOTAINORMAL)
        {
            volumn = 0.5f;
        }
        SoundPlay ef = PoolManager.Pools["SoundPool"].Spawn(mSoundPrefab).GetComponent<SoundPlay>();
        ef.Play(ResLoadManager<EN_MUSIC_TYPE, AudioClip>.Create(type), isLoop, volumn);

        // Only these five cues go to the special list; every other UI sound goes to the UI list.
        if (type == EN_MUSIC_TYPE.MUSIC_029_BOSSCOMING || type == EN_MUSIC_TYPE.MUSIC_008_GOLDEXPLORE || type == EN_MUSIC_TYPE.MUSIC_030_PLAYERENGER || type == EN_MUSIC_TYPE.MUSIC_031_PROPSUODING || type == EN_MUSIC_TYPE.MUSIC_009_CHANGESCENE)
        {
            mSoundSpecialList.Insert(mSoundSpecialList.Count, ef);
        }
        else
        {
            mSoundUIList.Insert(mSoundUIList.Count, ef);
        }
        // Also indexed by enum name so StopSound can find the sound; with isLoop set, earlier
        // sounds of the same type are destroyed first.
        AddIntoMusicDic(type.ToString(), ef, isLoop);
    }

    /// <summary>
    /// 停止该类型的所有音效
    /// </summary>
    /// <param name="soundType"></param>
    public void StopSound(EN_MUSIC_TYPE soundType)
    {
        // The enum name is the dictionary key that every play method registers sounds under.
        StopSound(soundType.ToString());
    }

    public void StopSound(string soundType)
    {
        // An unknown type gets an empty list, so the loop below does nothing.
        if (!regualerSound.ContainsKey(soundType))
        {
            regualerSound[soundType] = new List<SoundPlay>();
        }
        // Walks from the end so that entries not yet visited keep their indices even if removals
        // from this list happen during the loop.
        for (int i = regualerSound[soundType].Count - 1; i >= 0; i--)
        {
            if (regualerSound[soundType][i] != null)
            {
                regualerSound[soundType][i].ObjDestroy();
            }
        }
        // Empties the list so no destroyed sound stays registered under this type.
        regualerSound[soundType].Clear();
    }

    /// <summary>
    /// 播放鱼游戏界面上的相关音乐
    /// </summary>
    /// <param name="soundType"></param>
    /// <param name="isLoop"></param>
    public void PlayFishGameSound(EN_MUSIC_TYPE soundType, bool isLoop = false)
    {
        if (!isPlayingSound) return;
        if (soundType == EN_MUSIC_TYPE.MUSIC_000) return;
        
        // Fish and boss voices share this list and its cap of 15.
        if (mSoundFishList.Count >= 15) { mSoundFishList[0].ObjDestroy(); }

        SoundPlay soundClip = PoolManager.Pools["SoundPool"].Spawn(mSoundPrefab).GetComponent<SoundPlay>();
        soundClip.Play(ResLoadManager<EN_MUSIC_TYPE, AudioClip>.Create(soundType), isLoop, 1f);
        mSoundFishList.Insert(mSoundFishList.Count, soundClip);
        AddIntoMusicDic(soundType.ToString(), soundClip, isLoop);
    }

    /// <summary>
    /// 播放BOSS相关的语音提示
    /// </summary>
    /// <param name="soundType"></param>
    /// <param name="isLoop"></param>
    public void PlayBossGameSound(EN_MUSIC_TYPE soundType, bool isLoop = false)
    {
        if (!isPlayingSound) return;
        if (soundType == EN_MUSIC_TYPE.MUSIC_000) return;

        if (mSoundFishList.Count >= 15) { mSoundFishList[0].ObjDestroy(); }

        SoundPlay soundClip = PoolManager.Pools["SoundPool"].Spawn(mSoundPrefab).GetComponent<SoundPlay>();
        soundClip.Play(ResLoadManager<EN_MUSIC_TYPE, AudioClip>.Create(soundType), isLoop, 1f);
        mSoundFishList.Insert(mSoundFishList.Count, soundClip);
        AddIntoMusicDic(soundType.ToString(), soundClip, isLoop);
    }

    /// <summary>
    /// 播放背景音乐
    /// </summary>
    /// <param name="typ"></param>
    /// <param name="isLoop"></param>
    public void PlayBGM(EN_MUSIC_TYPE typ, bool isLoop = true)
    {
        if (typ == EN_MUSIC_TYPE.MUSIC_000) return;
        // A request for the track already playing leaves it running instead of restarting it.
        if (mlLastBGM == typ) return;
        // Releases the previous track's cached clip before loading the new one.
        ResLoadManager<EN_MUSIC_TYPE, AudioClip>.Clear(mlLastBGM);

        AudioClip clip = ResLoadManager<EN_MUSIC_TYPE, AudioClip>.Create(typ);

        if (mGameAudio != null && clip != null)
        {
            if (mGameAudio.isPlaying) { mGameAudio.Stop(); }
            mGameAudio.loop = isLoop;
            mGameAudio.clip = clip;
            // With music switched off the track still plays silently, so turning music back on
            // only needs a volume change.
            mGameAudio.volume = isPlayingBGM ? 1 : 0;
            mGameAudio.Play();
            // Recorded only after a successful start, so a failed load can be retried with the
            // same type.
            mlLastBGM = typ;
        }
        else
        {
            Debuger.Log("_playSound clip null!");
        }
    }

    /// <summary>
    /// 当游戏暂停之时，停止背景音乐
    /// </summary>
    public void StopBGM()
    {
        // Uses Stop, not Pause, so the Play in ContinueBGM starts the clip from the beginning.
        mGameAudio.Stop();
    }
    /// <summary>
    /// 当游戏继续之时，重新播放背景音乐
    /// </summary>
    public void ContinueBGM()
    {
        mGameAudio.Play();
    }

    /// <summary>
    /// 当某段游戏内的音效播放完之后，从各列表中移除，并交给池回收
    /// </summary>
    /// <param name="sound"></param>
    public void DestroySound(SoundPlay sound)
    {
        // Removes the sound from every list that could hold it, including each per-type list,
        // before it goes back to the pool, so no cap check or StopSound call reaches it
        // afterwards.
        if (mSoundUIList.Contains(sound)) { mSoundUIList.Remove(sound); }
        if (mSoundFishList.Contains(sound)) { mSoundFishList.Remove(sound); }
        if (mSoundSpecialList.Contains(sound)) { mSoundSpecialList.Remove(sound); }
        foreach (List<SoundPlay> list in regualerSound.Values) { list.Remove(sound); }

        PoolManager.Pools["SoundPool"].Despawn(sound.transform);
    }

    /// <summary>
    /// 摧毁所有现在的游戏相关声音
    /// </summary>
    public void DestroyAllSound()
    {
        mSoundUIList.Clear();
        mSoundFishList.Clear();
        mSoundSpecialList.Clear();

        // Despawns every object spawned from SoundPool, then asks the loader to clear all of its
        // clips.
        PoolManager.Pools["SoundPool"].DespawnAll();
        ResLoadManager<EN_MUSIC_TYPE, AudioClip>.ClearAll();
    }

    /// <summary>
    /// 调节音量大小
    /// </summary>
    /// <param name="fVolume"></param>
    public void SetGameMusicVolume(float fVolume)
    {
        // Ignored while music is off so the muted volume of 0 stays; otherwise e.g. 1.4 becomes 1
        // and -0.2 becomes 0.
        if (!isPlayingBGM) return;
        mGameAudio.volume = Mathf.Clamp(fVolume, 0f, 1f);
    }

    /// <summary>
    /// 背景声音开关
    /// </summary>
    /// <param name="isTurnOn"></param>
    public void SetMusicOnOff(bool isTurnOn)
    {
        isPlayingBGM = isTurnOn;
        // Only the volume changes, since the AudioSource keeps playing either way; a volume set
        // earlier through SetGameMusicVolume is replaced by 1.
        if (!isPlayingBGM)
        {
            mGameAudio.volume = 0;
        }
        else
        {
            mGameAudio.volume = 1;
        }
        // Saves the choice so that Awake restores it on the next start.
        SaveToggleDB(Toggle.Music, isTurnOn);
    }

    /// <summary>
    /// 游戏音效开关
    /// </summary>
    /// <param name="isTurnOn"></param>
    public void SetMusicFxOnOff(bool isTurnOn)
    {
        isPlayingSound = isTurnOn;
        if (!isPlayingSound)
        {
            // Switching effects off removes all current sounds at once; switching them on starts
            // nothing until the next play call.
            DestroyAllSound();
        }
        SaveToggleDB(Toggle.Sound, isTurnOn);
    }
}
