/*
 * Spawns damage visuals as an object's health falls. Each configured entry names an effect type, a
 * health threshold and a local offset. An entry fires once, when UpdateEffects sees health at or
 * below its threshold. CreateDamageEffect maps the type to a composite prefab held by SfxManager
 * and returns null for values outside the enum.
 */
using System.Collections.Generic;
using UnityEngine;

public class DamageEffectSpawner : MonoBehaviour
{
    public List<DamageEffect> effects = new List<DamageEffect>();

    public Transform CreateDamageEffect(Type type)
    {
        switch (type)
        {
            case Type.FireSmall:
                return Instantiate<Transform>(SfxManager.instance.compositeDamageFireSmall);

            case Type.FireBig:
                return Instantiate<Transform>(SfxManager.instance.compositeDamageFireBig);

            case Type.ElectroSmall:
                return Instantiate<Transform>(SfxManager.instance.compositeDamageElectroSmall);

            case Type.ElectroBig:
                return Instantiate<Transform>(SfxManager.instance.compositeDamageElectroBig);

            case Type.ElectroNoHoleSmall:
                return Instantiate<Transform>(SfxManager.instance.compositeDamageElectroNoHoleSmall);

            case Type.ElectroNoHoleBig:
                return Instantiate<Transform>(SfxManager.instance.compositeDamageElectroNoHoleBig);
        }

        return null;
    }

    public void UpdateEffects(float healthPercentage)
    {
        for (int i = 0; i < effects.Count; i++)
        {
            DamageEffect effect = effects[i];

            // An entry stays latched once fired, and one large drop can fire several: with
            // thresholds 0.75 and 0.5, going from 1.0 to 0.4 fires both in list order.
            if (!effect.fired && healthPercentage <= effect.healthPercentage)
            {
                effect.fired = true;
                Transform damageEffect = CreateDamageEffect(effect.type);
                if (damageEffect != null)
                {
                    // Parenting makes the effect follow the damaged object, and TransformPoint
                    // applies its rotation and scale to the offset.
                    damageEffect.transform.SetParent(this.transform);
                    damageEffect.position = this.transform.TransformPoint(effect.offset);
                    damageEffect.localRotation = Quaternion.identity;
                }
            }
        }
    }

    #region SCENE VIEW

    void OnDrawGizmos()
    {
        Gizmos.color = new Color(1.0f, 0.6f, 0.0f);

        for (int i = 0; i < effects.Count; i++)
        {
            DamageEffect effect = effects[i];
            // The gizmo adds the offset without rotation or scale, so it matches the spawned spot
            // only for an unrotated, unit-scale transform.
            Gizmos.DrawWireSphere(this.transform.position + (Vector3)effect.offset, 0.2f);
        }
    }

    #endregion

    #region ENUMS

    /// <summary>
    /// Unity stores enum fields by these integer values, so changing a number changes what
    /// already-saved entries mean.
    /// </summary>
    public enum Type : int
    {
        FireSmall = 10,
        FireBig = 20,
        ElectroSmall = 30,
        ElectroBig = 40,
        ElectroNoHoleSmall = 50,
        ElectroNoHoleBig = 60
    }

    #endregion

    #region AUX

    [System.Serializable]
    public class DamageEffect
    {
        public Type type;
        [Range(0.0f, 1.0f)]
        public float healthPercentage = 0.0f;
        public Vector2 offset;
        [HideInInspector]
        public bool fired = false;
    }

    #endregion
}
