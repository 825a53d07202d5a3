/*
 * Base for ship equipment that spawns a visual model and turns toward a target yaw. RotateTo
 * stores the target angles, the direction and the blocked flags. The rotation queries compare the
 * transform's local Y angle against those stored values. SpawnModel instantiates the model for
 * visualLevel and attaches a camo applier that also covers the optional stand. OnDestroy removes
 * both spawned objects.
 */
using UnityEngine;
using System;

public abstract class Equipment : InventoryItem
{
    public EquipmentTypes equipmentType;
    [Space(10)]
    public VisualWeapon visual;
    public int visualLevel = 0;
    public Sprite pictogram;

    [Space(10)]
    protected GameObject spawnedVisual;
    protected GameObject spawnedVisualStand;

    protected float targetAngle;
    protected bool rotClockwise;
    protected bool rotBlocked;
    protected bool curRotBlocked;
    /// <summary>
    /// The final goal angle. targetAngle may differ from it as an intermediate step, which
    /// IsCanBeRotationFinished checks.
    /// </summary>
    protected float trueTargetAngle;

    public const double ANGLE_EPSILON = 1;

    public Vector3 TargetPos { get; set; }

    public ShipCamoApplier CamoApplier { get; private set; }

    protected bool init = false;

    public virtual void Init(int angleDefault)
    {
        // Before any RotateTo call, targetAngle holds this default while trueTargetAngle stays 0.
        targetAngle = angleDefault;
        init = true;
    }

    public void RotateTo(float angle, bool clockwise, bool blocked, bool currentRotBlocked, float trueAngle)
    {
        targetAngle = angle;
        rotClockwise = clockwise;
        rotBlocked = blocked;
        curRotBlocked = currentRotBlocked;
        trueTargetAngle = trueAngle;
    }

    public float GetTargetAngle()
    {
        return trueTargetAngle;
    }

    public virtual void SpawnModel(bool highlight)
    {
        if (visual != null)
        {
            spawnedVisual = Instantiate(visual.GetLevel(visualLevel), gameObject.transform, false);
            CamoApplier = gameObject.AddComponent <ShipCamoApplier>();
            if (visual.stand != null)
            {
                // The stand is parented to this object's parent, so it does not follow this
                // object's rotation. It is still registered with the camo applier.
                spawnedVisualStand = Instantiate(visual.stand, gameObject.transform.parent, false);
                CamoApplier.AddAditionalMesh(spawnedVisualStand);
            }
            CamoApplier.Init();
            if (highlight)
            {
                CamoApplier.Highlight(true);
            }
        }
    }

    public void SpawnDummy()
    {
        if (visual != null && visual.dummy != null)
        {
            spawnedVisual = Instantiate(visual.dummy, gameObject.transform, false);
        }
    }

    private void OnDestroy()
    {
        if (spawnedVisual != null)
        {
            Destroy(spawnedVisual);
        }

        if (spawnedVisualStand != null)
        {
            Destroy(spawnedVisualStand);
        }
    }

    public virtual bool IsRotated()
    {
        // Counts as rotated when unblocked and within one degree of the target, across the 0/360
        // wrap.
        return !rotBlocked && (Math.Abs(Mathf.DeltaAngle(targetAngle, transform.localEulerAngles.y)) < ANGLE_EPSILON);
    }

    public virtual bool IsCanBeRotationFinished()
    {
        // Exact float equality, true only when RotateTo received the same value for both angles.
        return trueTargetAngle == targetAngle;
    }

    public virtual float GetRotationState()
    {
        // Signed offset from the final target, wrapped to -180..180 and then scaled to -1..1. For
        // example, yaw 350 with target 10 gives -20, returned as about -0.111.
        float dlt = transform.localRotation.eulerAngles.y - trueTargetAngle;
        if (dlt > 180)
        {
            dlt -= 360.0f;
        }

        if (dlt < -180)
        {
            dlt += 360.0f;
        }

        return dlt / 180.0f;
    }

    public float AngleForTarget()
    {
        float dlt = transform.localRotation.eulerAngles.y - trueTargetAngle;
        if (dlt > 180)
        {
            dlt -= 360.0f;
        }

        if (dlt < -180)
        {
            dlt += 360.0f;
        }

        // Uses the same wrapped offset as GetRotationState, returned as whole degrees rounded up.
        // An offset of -20.3 gives 21.
        return Mathf.Ceil(Mathf.Abs(dlt));
    }

    public virtual bool IsRequireRotation()
    {
        // Subclasses override these checks; the base version always requires both rotation and
        // angles.
        return true;
    }

    public virtual bool IsRequireAngles()
    {
        return true;
    }

    public virtual bool IsBlocked()
    {
        return rotBlocked;
    }

    public virtual bool IsCurRotBlocked()
    {
        return curRotBlocked;
    }
}
