/*
 * Binds each EN_PREFAB_TYPE value that the game spawns to a prefab path under Prefabs/ by filling
 * the static uiDic table inherited from ResLoadManager. Register is the only member, and it makes
 * one Add call per key. Nothing else shown here fills the table, so Register must run before any
 * lookup that expects these keys to resolve. Each path is relative, has no file extension, and
 * ends in a name that is the key written in mixed case. A new prefab therefore needs one enum
 * value and one Add call following that pattern.
 */
using UnityEngine;

/// <summary>
/// Specializing the generic loader with EN_PREFAB_TYPE as the key type and Transform as the second
/// type argument ties this table to those two types. The class declares no fields or instance
/// members, so the only state it touches is the base class's static uiDic.
/// </summary>
public class PrefabDefine : ResLoadManager<EN_PREFAB_TYPE, Transform>
{
    /// <summary>
    /// Static and parameterless, so it writes into state shared by every user of the base class. It
    /// makes 146 Add calls, and each call of Register repeats all of them. Whether a second call
    /// fails depends on how uiDic's Add treats a key it already holds, so treat this as a one-time
    /// setup step.
    /// </summary>
    public static void Register()
    {
        // All fifteen turret keys, PAOTAI_1 through PAOTAI_15, are registered, each to
        // Prefabs/PaoTai/PaoTai_n. They are scattered through the list in no numeric order, so
        // find an entry by its key rather than by its position.
        uiDic.Add(EN_PREFAB_TYPE.PAOTAI_9, "Prefabs/PaoTai/PaoTai_9");

        // Particle-system effects live under Prefabs/Particle, while other effects sit in
        // Prefabs/Effect. The folder is part of the string, so moving a prefab between folders
        // means editing its path here while its key stays the same.
        uiDic.Add(EN_PREFAB_TYPE.VFX_DIANGUANG, "Prefabs/Particle/VFX_dianguang");

        // Bullet keys cover two numbered runs, BULLET1 to BULLET11 and BULLET50 to BULLET56, with
        // every number in both runs present. Named bullets such as BULLETLEITINGTUJI are
        // registered as well, and each maps into Prefabs/Bullet under the same name in mixed case.
        uiDic.Add(EN_PREFAB_TYPE.BULLET1, "Prefabs/Bullet/Bullet1");

        // STARPOP_1 to STARPOP_4 are all registered, each as its own entry under Prefabs/Particle.
        uiDic.Add(EN_PREFAB_TYPE.STARPOP_3, "Prefabs/Particle/StarPop_3");

        uiDic.Add(EN_PREFAB_TYPE.BULLETLEITINGTUJI, "Prefabs/Bullet/BulletLeiTingTuJi");

        uiDic.Add(EN_PREFAB_TYPE.BULLETZIJINHUANGYIN, "Prefabs/Bullet/BulletZiJinHuangYin");

        // The full-screen bomb comes in four entries: unsuffixed, _1, _2 and _3. The unsuffixed
        // key is a separate path of its own, not a fallback for the numbered ones.
        uiDic.Add(EN_PREFAB_TYPE.LILIANCHANG_PROPSFULLSCREENBOMB_2, "Prefabs/Effect/LiLianChang_PropsFullScreenBomb_2");

        uiDic.Add(EN_PREFAB_TYPE.MEIRENYU_EFFECT, "Prefabs/Effect/MeiRenYu_Effect");

        uiDic.Add(EN_PREFAB_TYPE.BULLET11, "Prefabs/Bullet/Bullet11");

        uiDic.Add(EN_PREFAB_TYPE.BULLET9, "Prefabs/Bullet/Bullet9");

        // Keys with a VFX_ prefix resolve into two folders, Prefabs/Effect/UIPopGameMgr and
        // Prefabs/Particle, and the key alone does not show which one. Compare VFX_JJBY_HAIZAO
        // here with VFX_GUANGBAO on the next entry before copying a path for a new VFX key.
        uiDic.Add(EN_PREFAB_TYPE.VFX_JJBY_HAIZAO, "Prefabs/Effect/UIPopGameMgr/VFX_JJBY_HAIZAO");

        uiDic.Add(EN_PREFAB_TYPE.VFX_GUANGBAO, "Prefabs/Particle/VFX_guangbao");

        uiDic.Add(EN_PREFAB_TYPE.NETPARTICLE_LIEYANFENGBAO, "Prefabs/Particle/NetParticle_LieYanFengBao");

        uiDic.Add(EN_PREFAB_TYPE.VFX_X2, "Prefabs/Particle/VFX_x2");

        uiDic.Add(EN_PREFAB_TYPE.LILIANCHANG_PROPSHEDAN, "Prefabs/Effect/LiLianChang_PropsHeDan");

        uiDic.Add(EN_PREFAB_TYPE.VFX_LINE, "Prefabs/Effect/UIPopGameMgr/VFX_Line");

        uiDic.Add(EN_PREFAB_TYPE.VFX_JJBY_ZIMU2, "Prefabs/Effect/UIPopGameMgr/VFX_JJBY_ZIMU2");

        uiDic.Add(EN_PREFAB_TYPE.BULLET53, "Prefabs/Bullet/Bullet53");

        uiDic.Add(EN_PREFAB_TYPE.BULLET56, "Prefabs/Bullet/Bullet56");

        uiDic.Add(EN_PREFAB_TYPE.VFX_TUOWEI, "Prefabs/Effect/UIPopGameMgr/VFX_TuoWei");

        uiDic.Add(EN_PREFAB_TYPE.COINGOLD, "Prefabs/Effect/CoinGold");

        uiDic.Add(EN_PREFAB_TYPE.SCORE, "Prefabs/Effect/Score");

        uiDic.Add(EN_PREFAB_TYPE.NET_MOLONGLIEYAN, "Prefabs/Particle/Net_MoLongLieYan");

        // Several effects have a bullet, a NetParticle and a Net prefab under related names, for
        // example BULLETLEITINGTUJI and NETPARTICLE_LEITINGTUJI. Each is a separate key and path,
        // so registering one of them does not register the others.
        uiDic.Add(EN_PREFAB_TYPE.NETPARTICLE_ZIJINGHUANYIN, "Prefabs/Particle/NetParticle_ZiJingHuanYin");

        uiDic.Add(EN_PREFAB_TYPE.LLC_LOCALBOMB, "Prefabs/Effect/LLC_LocalBomb");

        uiDic.Add(EN_PREFAB_TYPE.PARTICLE_ELECTRIC, "Prefabs/Effect/Particle_Electric");

        uiDic.Add(EN_PREFAB_TYPE.BULLET2, "Prefabs/Bullet/Bullet2");

        uiDic.Add(EN_PREFAB_TYPE.ROUNDFIRE, "Prefabs/Effect/RoundFire");

        uiDic.Add(EN_PREFAB_TYPE.BOSSDEADEXPLOSION, "Prefabs/Particle/BossDeadExplosion");

        uiDic.Add(EN_PREFAB_TYPE.VFX_GETOBJECT, "Prefabs/Effect/UIPopGameMgr/VFX_GetObject");

        uiDic.Add(EN_PREFAB_TYPE.BOSSFISH_DIE_S, "Prefabs/Effect/BossFish_Die_S");

        uiDic.Add(EN_PREFAB_TYPE.NETPARTICLE_14, "Prefabs/Particle/NetParticle_14");

        uiDic.Add(EN_PREFAB_TYPE.VFX_JINBI, "Prefabs/Particle/VFX_jinbi");

        uiDic.Add(EN_PREFAB_TYPE.NET_ZIJINGHUANYIN, "Prefabs/Particle/Net_ZiJingHuanYin");

        uiDic.Add(EN_PREFAB_TYPE.LILIANCHANG_PROPSFULLSCREENBOMB_1, "Prefabs/Effect/LiLianChang_PropsFullScreenBomb_1");

        uiDic.Add(EN_PREFAB_TYPE.LINE, "Prefabs/Effect/Line");

        // Prefabs/UI holds RoundOnPlayer and its 2 and 3 variants, plus pieces such as
        // ChangePaoTai, PopJiangLi and UILabel. These go through the same Transform-typed table as
        // bullets and effects.
        uiDic.Add(EN_PREFAB_TYPE.ROUNDONPLAYER, "Prefabs/UI/RoundOnPlayer");

        uiDic.Add(EN_PREFAB_TYPE.NETPARTICLE_HANBINMAICHONG, "Prefabs/Particle/NetParticle_HanBinMaiChong");

        uiDic.Add(EN_PREFAB_TYPE.CHANGEPAOTAI, "Prefabs/UI/ChangePaoTai");

        uiDic.Add(EN_PREFAB_TYPE.BULLET10, "Prefabs/Bullet/Bullet10");

        uiDic.Add(EN_PREFAB_TYPE.VFX_HUOYAN, "Prefabs/Particle/VFX_huoyan");

        uiDic.Add(EN_PREFAB_TYPE.VFX_LINGHUN, "Prefabs/Particle/VFX_linghun");

        uiDic.Add(EN_PREFAB_TYPE.VFX_JISULIEYAN, "Prefabs/Particle/VFX_jisulieyan");

        uiDic.Add(EN_PREFAB_TYPE.VFX_JJBY_LINE_4, "Prefabs/Effect/UIPopGameMgr/VFX_JJBY_LINE_4");

        uiDic.Add(EN_PREFAB_TYPE.MRY_SKILL_ONPLAYER, "Prefabs/Effect/MRY_Skill_onPlayer");

        uiDic.Add(EN_PREFAB_TYPE.VFX_NUCLEARGUN, "Prefabs/Particle/VFX_nucleargun");

        uiDic.Add(EN_PREFAB_TYPE.LILIANCHANG_SUODINGONLINEEND_ENERGY, "Prefabs/Effect/LiLianChang_SuoDingOnLineEnd_Energy");

        uiDic.Add(EN_PREFAB_TYPE.VFX_SHUANGBEI, "Prefabs/Particle/VFX_shuangbei");

        uiDic.Add(EN_PREFAB_TYPE.NETPARTICLE_12, "Prefabs/Particle/NetParticle_12");

        uiDic.Add(EN_PREFAB_TYPE.BULLETMOLONGLIEYAN, "Prefabs/Bullet/BulletMoLongLieYan");

        uiDic.Add(EN_PREFAB_TYPE.POPJIANGLI, "Prefabs/UI/PopJiangLi");

        uiDic.Add(EN_PREFAB_TYPE.STARPOP_1, "Prefabs/Particle/StarPop_1");

        // MARYGAME and MAJORGAME, registered further down, each sit alone in their own folder,
        // Prefabs/Mary and Prefabs/Major. Every other subfolder here is shared by many entries.
        uiDic.Add(EN_PREFAB_TYPE.MARYGAME, "Prefabs/Mary/MaryGame");

        uiDic.Add(EN_PREFAB_TYPE.BULLET3, "Prefabs/Bullet/Bullet3");

        uiDic.Add(EN_PREFAB_TYPE.VFX_BUTTONDOWN, "Prefabs/Effect/UIPopGameMgr/VFX_ButtonDown");

        uiDic.Add(EN_PREFAB_TYPE.BULLET5, "Prefabs/Bullet/Bullet5");

        uiDic.Add(EN_PREFAB_TYPE.COINEFFECT, "Prefabs/Effect/CoinEffect");

        uiDic.Add(EN_PREFAB_TYPE.VFX_JJBY_BAOZHA_4, "Prefabs/Effect/UIPopGameMgr/VFX_JJBY_BAOZHA_4");

        uiDic.Add(EN_PREFAB_TYPE.VFX_CHUDIAN, "Prefabs/Particle/VFX_chudian");

        uiDic.Add(EN_PREFAB_TYPE.ROUNDONPLAYER2, "Prefabs/UI/RoundOnPlayer2");

        uiDic.Add(EN_PREFAB_TYPE.MEIRENYU_AIXIN, "Prefabs/Effect/MeiRenYu_AiXin");

        uiDic.Add(EN_PREFAB_TYPE.VFX_JJBY_ZIMU3, "Prefabs/Effect/UIPopGameMgr/VFX_JJBY_ZIMU3");

        uiDic.Add(EN_PREFAB_TYPE.VFX_JJBY_MISS, "Prefabs/Effect/UIPopGameMgr/VFX_JJBY_MISS");

        uiDic.Add(EN_PREFAB_TYPE.UILABEL, "Prefabs/UI/UILabel");

        uiDic.Add(EN_PREFAB_TYPE.VFX_STAR_03, "Prefabs/Effect/UIPopGameMgr/VFX_Star_03");

        // EFFECTMNGR is the only path that sits directly under Prefabs with no subfolder.
        uiDic.Add(EN_PREFAB_TYPE.EFFECTMNGR, "Prefabs/EffectMngr");

        uiDic.Add(EN_PREFAB_TYPE.VFX_BOMB, "Prefabs/Effect/UIPopGameMgr/VFX_bomb");

        uiDic.Add(EN_PREFAB_TYPE.COINSILVER, "Prefabs/Effect/CoinSilver");

        uiDic.Add(EN_PREFAB_TYPE.BULLETYUJIATUPAO, "Prefabs/Bullet/BulletYuJiaTuPao");

        uiDic.Add(EN_PREFAB_TYPE.LILIANCHANG_PROPSFULLSCREENBOMB, "Prefabs/Effect/LiLianChang_PropsFullScreenBomb");

        uiDic.Add(EN_PREFAB_TYPE.COIN_JIANGLI, "Prefabs/Effect/Coin_JiangLi");

        uiDic.Add(EN_PREFAB_TYPE.BULLDEADTHUNDER, "Prefabs/Effect/BullDeadThunder");

        uiDic.Add(EN_PREFAB_TYPE.MRY_PARTFLY, "Prefabs/Effect/MRY_PartFly");

        uiDic.Add(EN_PREFAB_TYPE.BULLET54, "Prefabs/Bullet/Bullet54");

        uiDic.Add(EN_PREFAB_TYPE.VFX_REWARDTIME, "Prefabs/Effect/UIPopGameMgr/VFX_RewardTime");

        uiDic.Add(EN_PREFAB_TYPE.VFX_SHOOT, "Prefabs/Effect/UIPopGameMgr/VFX_Shoot");

        uiDic.Add(EN_PREFAB_TYPE.NETPARTICLE_11, "Prefabs/Particle/NetParticle_11");

        uiDic.Add(EN_PREFAB_TYPE.PAOTAIAPPEAR, "Prefabs/Particle/PaoTaiAppear");

        uiDic.Add(EN_PREFAB_TYPE.BULLET50, "Prefabs/Bullet/Bullet50");

        uiDic.Add(EN_PREFAB_TYPE.BULLET52, "Prefabs/Bullet/Bullet52");

        uiDic.Add(EN_PREFAB_TYPE.TOUYUN, "Prefabs/UI/TouYun");

        uiDic.Add(EN_PREFAB_TYPE.LILIANCHANG_SUODINGONPLAYER, "Prefabs/Effect/LiLianChang_SuoDingOnPlayer");

        uiDic.Add(EN_PREFAB_TYPE.VFX_AREABOOM, "Prefabs/Effect/UIPopGameMgr/VFX_AreaBoom");

        uiDic.Add(EN_PREFAB_TYPE.BULLPARTEFFECTFLY, "Prefabs/Effect/BullPartEffectFly");

        uiDic.Add(EN_PREFAB_TYPE.VFX_BINGDONG, "Prefabs/Particle/VFX_bingdong");

        uiDic.Add(EN_PREFAB_TYPE.NETPARTICLE_LEITINGTUJI, "Prefabs/Particle/NetParticle_LeiTingTuJi");

        uiDic.Add(EN_PREFAB_TYPE.BULLETJIANONGHUOPAO, "Prefabs/Bullet/BulletJiaNongHuoPao");

        uiDic.Add(EN_PREFAB_TYPE.PAOTAI_12, "Prefabs/PaoTai/PaoTai_12");

        uiDic.Add(EN_PREFAB_TYPE.BULLET7, "Prefabs/Bullet/Bullet7");

        uiDic.Add(EN_PREFAB_TYPE.ROUNDONPLAYER3, "Prefabs/UI/RoundOnPlayer3");

        uiDic.Add(EN_PREFAB_TYPE.VFX_KUANGNUFEIDAN, "Prefabs/Particle/VFX_kuangnufeidan");

        uiDic.Add(EN_PREFAB_TYPE.STARPOP_2, "Prefabs/Particle/StarPop_2");

        uiDic.Add(EN_PREFAB_TYPE.VFX_BUTTONDAIJI, "Prefabs/Effect/UIPopGameMgr/VFX_ButtonDaiJi");

        uiDic.Add(EN_PREFAB_TYPE.VFX_BUTTONDOWN_DAOJU, "Prefabs/Effect/UIPopGameMgr/VFX_ButtonDown_DaoJu");

        // Like MARYGAME above, this is a whole-game prefab and not a per-shot effect, yet it is
        // registered and looked up the same way as every other key.
        uiDic.Add(EN_PREFAB_TYPE.MAJORGAME, "Prefabs/Major/MajorGame");

        uiDic.Add(EN_PREFAB_TYPE.VFX_SHOUJI, "Prefabs/Effect/UIPopGameMgr/VFX_ShouJi");

        uiDic.Add(EN_PREFAB_TYPE.ELECTRIC, "Prefabs/Effect/Electric");

        uiDic.Add(EN_PREFAB_TYPE.BULLETCANGYINGZHIMOU, "Prefabs/Bullet/BulletCangYingZhiMou");

        uiDic.Add(EN_PREFAB_TYPE.NET_BAIYIJINFENG, "Prefabs/Particle/Net_BaiYiJinFeng");

        uiDic.Add(EN_PREFAB_TYPE.BULLSKILLGROUNDFIRE, "Prefabs/Effect/BullSkillGroundFire");

        uiDic.Add(EN_PREFAB_TYPE.STARPOP_4, "Prefabs/Particle/StarPop_4");

        uiDic.Add(EN_PREFAB_TYPE.BULLETLIEYANFENGBAO, "Prefabs/Bullet/BulletLieYanFengBao");

        uiDic.Add(EN_PREFAB_TYPE.PAOTAI_15, "Prefabs/PaoTai/PaoTai_15");

        uiDic.Add(EN_PREFAB_TYPE.VFX_JJBY_LINE_3, "Prefabs/Effect/UIPopGameMgr/VFX_JJBY_LINE_3");

        uiDic.Add(EN_PREFAB_TYPE.BULLET4, "Prefabs/Bullet/Bullet4");

        uiDic.Add(EN_PREFAB_TYPE.BULLETSHUANGZHIAISHANG, "Prefabs/Bullet/BulletShuangZhiAiShang");

        uiDic.Add(EN_PREFAB_TYPE.BULLET6, "Prefabs/Bullet/Bullet6");

        uiDic.Add(EN_PREFAB_TYPE.LILIANCHANG_EXPLOSION, "Prefabs/Effect/LiLianChang_Explosion");

        uiDic.Add(EN_PREFAB_TYPE.PAOTAI_10, "Prefabs/PaoTai/PaoTai_10");

        uiDic.Add(EN_PREFAB_TYPE.BULLET8, "Prefabs/Bullet/Bullet8");

        uiDic.Add(EN_PREFAB_TYPE.BULLET55, "Prefabs/Bullet/Bullet55");

        uiDic.Add(EN_PREFAB_TYPE.VFX_BINGDAN, "Prefabs/Particle/VFX_bingdan");

        uiDic.Add(EN_PREFAB_TYPE.BULLETHANBINMAICHONG, "Prefabs/Bullet/BulletHanBinMaiChong");

        uiDic.Add(EN_PREFAB_TYPE.PAOTAI_6, "Prefabs/PaoTai/PaoTai_6");

        uiDic.Add(EN_PREFAB_TYPE.PAOTAI_2, "Prefabs/PaoTai/PaoTai_2");

        // SHADOW, SNOW and ICE below resolve to Prefabs/Effect, not Prefabs/Particle, even though
        // their names give no hint of which folder they use.
        uiDic.Add(EN_PREFAB_TYPE.SHADOW, "Prefabs/Effect/Shadow");

        uiDic.Add(EN_PREFAB_TYPE.LILIANCHANG_FIXSCREENLABEL, "Prefabs/Effect/LiLianChang_FixScreenLabel");

        uiDic.Add(EN_PREFAB_TYPE.PAOTAI_7, "Prefabs/PaoTai/PaoTai_7");

        uiDic.Add(EN_PREFAB_TYPE.PAOTAI_11, "Prefabs/PaoTai/PaoTai_11");

        uiDic.Add(EN_PREFAB_TYPE.PAOTAI_8, "Prefabs/PaoTai/PaoTai_8");

        uiDic.Add(EN_PREFAB_TYPE.SNOW, "Prefabs/Effect/Snow");

        uiDic.Add(EN_PREFAB_TYPE.PAOTAI_4, "Prefabs/PaoTai/PaoTai_4");

        uiDic.Add(EN_PREFAB_TYPE.PAOTAI_13, "Prefabs/PaoTai/PaoTai_13");

        uiDic.Add(EN_PREFAB_TYPE.PAOTAI_5, "Prefabs/PaoTai/PaoTai_5");

        uiDic.Add(EN_PREFAB_TYPE.PAOTAI_3, "Prefabs/PaoTai/PaoTai_3");

        uiDic.Add(EN_PREFAB_TYPE.PAOTAI_14, "Prefabs/PaoTai/PaoTai_14");

        uiDic.Add(EN_PREFAB_TYPE.CLICKBUBBLE, "Prefabs/Particle/ClickBubble");

        uiDic.Add(EN_PREFAB_TYPE.ICE, "Prefabs/Effect/Ice");

        uiDic.Add(EN_PREFAB_TYPE.PAOTAI_1, "Prefabs/PaoTai/PaoTai_1");

        uiDic.Add(EN_PREFAB_TYPE.BULLETJULONGZHINU, "Prefabs/Bullet/BulletJuLongZhiNu");

        uiDic.Add(EN_PREFAB_TYPE.LINERAGESKILL, "Prefabs/Effect/LineRageSkill");

        uiDic.Add(EN_PREFAB_TYPE.LOCKLINE, "Prefabs/Effect/LockLine");

        // The numbered NetParticle keys registered in this list are 10, 11, 12 and 14, each mapped
        // to Prefabs/Particle/NetParticle_n.
        uiDic.Add(EN_PREFAB_TYPE.NETPARTICLE_10, "Prefabs/Particle/NetParticle_10");

        uiDic.Add(EN_PREFAB_TYPE.UIMATRIXAWARD, "Prefabs/UI/UIMatrixAward");

        uiDic.Add(EN_PREFAB_TYPE.BULLET51, "Prefabs/Bullet/Bullet51");

        uiDic.Add(EN_PREFAB_TYPE.VFX_JJBY_BAOZHA_3, "Prefabs/Effect/UIPopGameMgr/VFX_JJBY_BAOZHA_3");

        uiDic.Add(EN_PREFAB_TYPE.LILIANCHANG_PROPSFULLSCREENBOMB_3, "Prefabs/Effect/LiLianChang_PropsFullScreenBomb_3");

        uiDic.Add(EN_PREFAB_TYPE.BOSSFISH_DIE_B, "Prefabs/Effect/BossFish_Die_B");

        uiDic.Add(EN_PREFAB_TYPE.VFX_BUTTONDOWN_ZHADAN, "Prefabs/Effect/UIPopGameMgr/VFX_ButtonDown_ZhaDan");

        uiDic.Add(EN_PREFAB_TYPE.NETPARTICLE_ENERGY, "Prefabs/Particle/NetParticle_Energy");

        uiDic.Add(EN_PREFAB_TYPE.BULLETBAIYIJINFENG, "Prefabs/Bullet/BulletBaiYiJinFeng");

        uiDic.Add(EN_PREFAB_TYPE.VFX_YANHUA_WIN, "Prefabs/Effect/UIPopGameMgr/VFX_YanHua_win");

        uiDic.Add(EN_PREFAB_TYPE.BULLETENERGY, "Prefabs/Bullet/BulletEnergy");

        uiDic.Add(EN_PREFAB_TYPE.LILIANCHANG_SUODINGONLINEEND_NORMAL, "Prefabs/Effect/LiLianChang_SuoDingOnLineEnd_Normal");

        uiDic.Add(EN_PREFAB_TYPE.LILIANCHANG_SUODINGONFISH, "Prefabs/Effect/LiLianChang_SuoDingOnFish");

        // This is the last entry, so the table is complete only once this line has run. Any enum
        // value that has no Add call in this method has no path in uiDic.
        uiDic.Add(EN_PREFAB_TYPE.LILIANCHANG_SUODINGLABEL, "Prefabs/Effect/LiLianChang_SuoDingLabel");
    }
}
