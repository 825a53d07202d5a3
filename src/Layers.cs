/*
 * Central lookup of the project's layer names, indices and bit masks, plus a cache of which layers
 * each layer collides with in the physics settings.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Layers
{
	/// <summary>
	/// Each mask is 1 shifted by the layer index. A missing name yields -1, and because C# masks
	/// the shift count, 1 &lt;&lt; -1 sets bit 31.
	/// </summary>
	public static readonly int PlayerLayerMask = 1 << LayerMask.NameToLayer("Player");
	public static readonly int HullLayerMask = 1 << LayerMask.NameToLayer("Hull");
    public static readonly int TargetColliderLayerMask = 1 << LayerMask.NameToLayer("TargetCollider");
    public static readonly int TerrainLayerMask = 1 << LayerMask.NameToLayer("Terrain");
    public static readonly int ShadowCasterLayerMask = 1 << LayerMask.NameToLayer("ShadowCaster");
    public static readonly int BulletLayerMask = 1 << LayerMask.NameToLayer("Bullet");
   	public static readonly int DefaultLayerMask = 1 << LayerMask.NameToLayer("Default");
    
    public static readonly int DefaultObjectLayer= LayerMask.NameToLayer("Default");

	public static readonly int TerrainLayer = LayerMask.NameToLayer("Terrain");

    public static readonly int BulletLayer = LayerMask.NameToLayer("Bullet");

	public const string DefaultLayer = "Default"; 
	public const string PlayerLayer = "Player";
	public const string Hull = "Hull";
	public const string TargetCollider = "TargetCollider";
	public const string Terrain = "Terrain";
	public const string ShadowCaster = "ShadowCaster";
	public const string Bullet = "Bullet";

    private static Dictionary<int, int> PhisicsColliderMasks = new Dictionary<int, int>();

    public enum LayersTypes
    {
        Default,
        Player,
        Hull,
        TargetCollider,
        Terrain,
        ShadowCaster,
        Bullet
    }

    /// <summary>
    /// Returns a mask with bit i set for every layer i that is not set to ignore collisions with
    /// layer. The result is cached per layer on the first call, so later changes to the collision
    /// matrix are not reflected.
    /// </summary>
    public static int GetPhisicsColliderMask(int layer)
    {
        if (!PhisicsColliderMasks.ContainsKey(layer))
        {
            int mask = 0;

            for (int i = 0; i < 32; ++i)
            {
                if (!Physics.GetIgnoreLayerCollision(layer, i))
                {
                    mask |= 1 << i;
                }
            }

            PhisicsColliderMasks.Add(layer, mask);
        }

        return PhisicsColliderMasks[layer];
    }

    /// <summary>
    /// Maps the enum to the precomputed masks; a value outside the enum falls back to the Default
    /// mask.
    /// </summary>
    public static int GetLayerMask(LayersTypes type)
    {
        switch (type)
        {
            case LayersTypes.Player:
                return PlayerLayerMask;
            case LayersTypes.Terrain:
                return TerrainLayerMask;
            case LayersTypes.Hull:
                return HullLayerMask;
            case LayersTypes.Bullet:
                return BulletLayerMask;
            case LayersTypes.ShadowCaster:
                return ShadowCasterLayerMask;
            case LayersTypes.TargetCollider:
                return TargetColliderLayerMask;
            case LayersTypes.Default:
                return DefaultLayerMask;
        }

        return DefaultLayerMask;
    }
        
}
