/*
 * Holds an NPC's current target and answers range and visibility questions about it for the
 * behavior and navigation code. Setting the target also resolves its head transform, and distance
 * checks measure from this NPC's head or position to that head. Visibility range comes from the
 * level in SecondRun, while attack range is read from the weapon once one is equipped. Until then
 * mAttackRange stays 0, so range checks fail at any positive distance.
 */
using System.Collections;
using UnityEngine;
using BRARIMEX.Reactive;
using System.ComponentModel;
using System;
using System.Linq.Expressions;

public class NPCTargeting : BaseComponent, INotifyPropertyChanged
{
    [SerializeField]
    private readonly ReactiveField<Transform> mTargetTransform;
    
    public float VisibilityRange = 30;
    private Transform VisionSource;
    public NPCTargeting()
    {
        // The reactive field is built with an expression for TargetTransform and with
        // OnPropertyChanged as its callback.
        mTargetTransform = ReactiveField.Create(this, () => TargetTransform, this.OnPropertyChanged, default(Transform));
    }

    public static float CastHeigth = 4;

    #region Event

    public event PropertyChangedEventHandler PropertyChanged;

    #endregion
    // Use this for initialization
    public override void SecondRun()
    {
        base.SecondRun();
        if (LevelOperations.CurrentLevelInfo.Value.LevelMissionType == LevelMissionType.Survival ||
            LevelOperations.CurrentLevelInfo.Value.LevelMissionType == LevelMissionType.DefeatBoss)
        {
            // Survival and boss levels use the level's AIViewRange when it is positive, else 500;
            // all other mission types use 30.
            VisibilityRange = LevelOperations.CurrentLevelInfo.Value.AIViewRange > 0
                                  ? LevelOperations.CurrentLevelInfo.Value.AIViewRange : 500;
        }
        else
        {
            VisibilityRange = 30;
        }
        StartCoroutine(PostStart());

        // Falls back to the NPC's own transform when it has no head attribute.
        VisionSource = attributeHolder.GetAttribute(ModelAttributeType.Head) ?? transform;

    }

    float mAttackRange;

    IEnumerator PostStart()
    {
        while (!characterWeaponHolder.weaponEquipped)
        {
            yield return new WaitForEndOfFrame();
        }
        mAttackRange = characterWeaponHolder.UsableWeapon.WeaponInfo.Range;
    }

    public Transform TargetTransform
    {
        get { return mTargetTransform; }
        private set
        {
            // A target without an AttributeHolder is its own head; no target, no head.
            TargetHeadTransform = value;
            if (value != null)
            {
                var AttributeHolder = value.GetComponent<AttributeHolder>();
                if (AttributeHolder != null)
                {
                    var head = AttributeHolder.GetAttribute(ModelAttributeType.Head);
                    TargetHeadTransform = head??value;
                }
            }
            // The value reaches the reactive field only after the head has been resolved.
            mTargetTransform.Set(value);
        }
    }

    public Transform TargetHeadTransform { get; private set; }

    public bool TargetWithinVisibilityRange()
    {
        if (characterStatInteraction.mLifeStats.IsDead)
        {
            return false;
        }
        float currentSeekerDistance = Vector3.Magnitude(TargetHeadTransform.position - VisionSource.position);
        return currentSeekerDistance <= VisibilityRange;
    }


    public bool TargetVisible()
    {
        if (characterStatInteraction.mLifeStats.IsDead)
        {
            return false;
        }
        RaycastHit sightHit = new RaycastHit();
        // Any hit but the target's own collider counts as not visible.
        if (Physics.Raycast(transform.position, TargetTransform.position - transform.position, out sightHit) && sightHit.collider != TargetTransform.collider)
        {
            return false;
        }
        return true;
    }
    public bool TargetNavMeshVisible()
    {
        NavMeshPath path = new NavMeshPath();
        // Asks for a path on the Default navmesh layer only, using a bit mask built from its
        // index; if there is no path, the target counts as not visible.
        if (!NavMesh.CalculatePath(transform.position, TargetTransform.position, ( 1 << NavMesh.GetNavMeshLayerFromName("Default")), path))
        {
            return false;
        }
        for (int i = 0; i < path.corners.Length; i++)
        {
            if (i + 1 < path.corners.Length)
            {
                Vector3 curCorner = path.corners[i];
                Vector3 nextCorner = path.corners[i + 1];
                // Each segment between consecutive corners is raycast against the PathBlock layer,
                // and a single hit anywhere makes the target not visible. A path with one corner
                // has no segments and counts as visible.
                RaycastHit[] collisions = Physics.RaycastAll(curCorner, nextCorner - curCorner,Vector3.Magnitude(nextCorner - curCorner), 1 << LayerMask.NameToLayer("PathBlock"));
                if (collisions.Length > 0)
                {
                    return false;
                }
            }

        }
        return true;
    }

    public bool TargetWithinAttackRange()
    {
        if (characterStatInteraction.mLifeStats.IsDead)
        {
            return false;
        }

        //in head to head distance
        if (TargetHeadTransform == TargetTransform)
        {
            if (TargetTransform == null)
            {
                return false;
            }
            if (TargetTransform.collider != null)
            {
                // For a target that is its own head and has a collider, this takes the distance
                // from a point 1 unit above this NPC to the closest bounds point, times 2.5.
                // Example: 2 units scales to 5, which is out of range for 4 but in range for 6.
                // Targets without a collider fall through to the head-to-head test.
                if (Vector3.Distance(transform.position + Vector3.up * 1, TargetTransform.collider.ClosestPointOnBounds(transform.position)) * 2.5 > mAttackRange)
                {
                    return false;
                }
                return true;
            }
        }
        if (Vector3.Distance(VisionSource.position, TargetHeadTransform.position) > mAttackRange)
        {
            return false;
        }
        return true;
    }

    public bool TargetProjectionWithinRange()
    {
        if (characterStatInteraction.mLifeStats.IsDead)
        {
            return false;
        }
        // In range when either the point CastHeigth (4) above or the point below this NPC along
        // its up axis is within mAttackRange of the target's head.
        if (Vector3.Distance(transform.position + transform.up * CastHeigth, TargetHeadTransform.position) > mAttackRange &&
            Vector3.Distance(transform.position - transform.up * CastHeigth, TargetHeadTransform.position) > mAttackRange)
        {
            return false;
        }
        return true;
    }

    #region Event Graveyard
    protected virtual void OnPropertyChanged(string propertyName)
    {
        PropertyChangedEventHandler handler = PropertyChanged;
        if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
    }
    #endregion


    public void SetTarget(Transform pTransform)
    {
        // Reassigning the same transform skips the setter, so no head lookup or reactive update
        // happens.
        if (TargetTransform != pTransform)
        {
            TargetTransform = pTransform;
        }
    }

    void OnDisable()
    {
        TargetTransform = null;
    }
}
