/*
 * Plays a bullet's net sound and spawns its net particle from the "NetParticlePool" pool at the
 * hit point. Live nets are tracked per particle path, and each path is capped at MAXNETCOUNT. On
 * player quit, boss killed or boss escape messages, DestroyALLEffect despawns everything in that
 * pool.
 */
using UnityEngine;
using System.Collections.Generic;
using FrameWork;

public class FishNetPoolMngr : MonoSingleton<FishNetPoolMngr> {

    Dictionary<string, List<ParticleLayer>> _allNetArr = new Dictionary<string, List<ParticleLayer>>();
    /// <summary>
    /// Static, so the cap is shared by all instances; Awake sets it to 1 on low-end devices and 4
    /// otherwise.
    /// </summary>
    static int MAXNETCOUNT = 4;
    void Awake() {
        if (_instance == null)
        {
            _instance = this;
        }

        MAXNETCOUNT = Define.IS_LOW_MECHINE ? 1 : 4;

        Utils.Register(UIGameMsgType.UINotify_Player_Quit_Room, this, DestroyALLEffect);
        Utils.Register(UIGameMsgType.UINotify_Boss_Been_Killed, this, DestroyALLEffect);
        Utils.Register(UIGameMsgType.UINotify_Boss_Escape, this, DestroyALLEffect);
    }
    public void CreatFishNet(Bullet bullet,Vector3 pos) {
        string soundPath = bullet.Data.netSoundPath;
        string netPath = bullet.Data.particlePath;
        // The sound plays even when the bullet has no net particle path.
        if (!string.IsNullOrEmpty(soundPath)) {
            MusicMngr.Instance().Play(soundPath, false);
        }
        if (string.IsNullOrEmpty(netPath))
            return;

        if (!_allNetArr.ContainsKey(netPath)) {
            _allNetArr[netPath] = new List<ParticleLayer>();
        }
        // At the cap, the oldest net (index 0) is despawned before the new one is added. Example:
        // with a cap of 1, each new net of the same path replaces the previous one.
        if (_allNetArr[netPath].Count >= MAXNETCOUNT)
        {
            ParticleLayer particle = _allNetArr[netPath][0];
            PoolManager.Pools["NetParticlePool"].Despawn(particle.transform);
            _allNetArr[netPath].Remove(particle);
            _allNetArr[netPath].Remove(particle);
            _allNetArr[netPath].Remove(particle);
        }
        
        Transform netObj = ResLoadManager<EN_PREFAB_TYPE, Transform>.Create(netPath);
        var net = PoolManager.Pools["NetParticlePool"].Spawn(netObj, pos, Quaternion.identity).GetComponent<ParticleLayer>();
        // The net plays and returns itself to the pool after the bullet's particleTime seconds.
        net.OnSpawn("NetParticlePool", bullet.Data.particleTime);
        _allNetArr[netPath].Add(net);
    }

    private void DestroyALLEffect(object obj) {
        PoolManager.Pools["NetParticlePool"].DespawnAll();
    }
}
