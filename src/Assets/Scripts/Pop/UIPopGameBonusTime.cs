/*
 * Each time the object is enabled, this replays the reward-time particles and plays the bonus-time
 * sound, then a coroutine hides the object after two seconds, so re-enabling it repeats the whole
 * sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FrameWork;
using PopGame;
namespace PopGame
{
    public class UIPopGameBonusTime : MonoBehaviour
    {
        private ParticleLayer mPl = null;
        private void Awake()
        {
            mPl = transform.FindChild("Spritelabel/VFX_RewardTime").GetComponent<ParticleLayer>();            
        }

        void OnEnable()
        {
            mPl.Replay();
            MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_BONUSTIME);
            StartCoroutine(ShowPaticle());
        }

        IEnumerator ShowPaticle()
        {
            yield return new WaitForSeconds(2);
            gameObject.SetActive(false);
        }
    }
}
