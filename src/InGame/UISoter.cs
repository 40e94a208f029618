/*
 * Aims and places a firing point from a shooter transform and spawns bullets from BulletPool at
 * it, handing each one to the plain or skill bullet component.
 */
using FrameWork;
using UnityEngine;

[AddComponentMenu("Game/UISoter")]
public class UISoter : MonoBehaviour
{
    public void SetRotate(Transform shooter, float addRot = 0)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        // Adds 180 degrees when the game view is rotated; an inactive object is left unchanged.
        transform.eulerAngles = new Vector3(0, 0, shooter.eulerAngles.z + addRot + (Singleton<GameMgr>.Instance().IsRotated ? 180 : 0));
        Vector3 uiToScenePos = EffectMngr.Instance().UiToScenePos(shooter.position);
        transform.localPosition = new Vector3(uiToScenePos.x, uiToScenePos.y, 0);
    }

    Transform CreateBullet(string path)
    {
        Transform bullet = PoolManager.Pools["BulletPool"].Spawn(
            ResLoadManager<EN_PREFAB_TYPE, Transform>.Create(path));
        // Parenting here resets scale and places the bullet on this point; moving it to the root
        // then keeps that world position while detaching it from this transform.
        bullet.parent = transform;
        bullet.localScale = Vector3.one;
        bullet.localPosition = Vector3.zero;
        bullet.parent = transform.root;
        return bullet;
    }

    public bool Fire(Bullet bullet, OnBulletToDo ondead = null, OnBulletToDo onbirth = null)
    {
        // Returns false and spawns nothing when bulletNum is zero or less.
        if (bullet.Data.bulletNum <= 0)
            return false;
        // Normal skills get UIBullet, all others UISkillBullet, so the prefab at bulletPath must
        // carry the matching component.
        if (bullet.Skill.isNormal)
        {
            CreateBullet(bullet.Data.bulletPath).GetComponent<UIBullet>().InitBullet(transform, bullet, ondead, onbirth);
        }
        else
        {
            CreateBullet(bullet.Data.bulletPath).GetComponent<UISkillBullet>().InitBullet(transform, bullet, ondead, onbirth);
        }
        return true;
    }
	public bool FireNormal(Bullet bullet, OnBulletToDo ondead = null, OnBulletToDo onbirth = null)
	{
		if (bullet.Data.bulletNum <= 0)
			return false;
		CreateBullet(bullet.Data.bulletPath).GetComponent<UIBullet>().InitBullet(transform, bullet, ondead, onbirth);
		return true;
	}
}
