using UnityEngine;

[RequireEditor(typeof(PlayerMovement))]
public class PlayerMovement : BaseMovement
{
    [ViewField]
    // Input movement vector
    public Vector2 MovementVector;

    // Bind between animator and input scripts
    [ViewField]
    public Vector2 AnimationVector;

    public float RotationSpeed;     // Parameter is set to 5 by default

    bool mAttackSet;
    // Target of the attack
    CharacterStatInteraction mAttackTarget;

    // Use this for initialization
    public override void FirstRun()
    {
        base.FirstRun();
        RotationSpeed = 5;
    }

    // Latter run
    public override void SecondRun()
    {
        base.SecondRun();
        // Subscription to attack event
        playerAimer.AimHelp += PlayerAimerOnAimHelp;
    }

    /// <summary>
    /// The target is only stored here; the actual turn happens in the next Update.
    /// </summary>
    private void PlayerAimerOnAimHelp(CharacterStatInteraction pSelectedTarget)
    {
        mAttackSet = true;
        mAttackTarget = pSelectedTarget;
    }

    // Update is called once per frame
    public override void Update()
    {
        if (characterStatInteraction.mLifeStats.IsDead) return;

        // An aim request takes the place of stick turning for that frame and is consumed once.
        if (mAttackSet)                             // If attack, then turn on to the target
        {
            mAttackSet = false;
            if (mAttackTarget != null)
            {
                // Snaps facing instantly with no smoothing; the vector keeps any height
                // difference, so the character can tilt.
                transform.forward = mAttackTarget.transform.position - transform.position;
                mAttackTarget = null;
            }
        }
        else                                        // ELSE turn according to Button input
        {
            Quaternion toRotation = new Quaternion();

            #region Vector 2

            Vector2 newLookVec = mPlayerInput.LookVector;
            // No look input keeps the current rotation rather than easing back to identity.
            if (newLookVec == Vector2.zero)
            {
                return;
            }
            toRotation = Quaternion.LookRotation(new Vector3(newLookVec.x, 0, newLookVec.y));
            // Zeroing x and z of the quaternion without normalising keeps only yaw; Slerp below
            // still works on the result.
            toRotation.x = 0;
            toRotation.z = 0;

            #endregion
            if (toRotation != new Quaternion())
            {
                rigidbody.rotation = Quaternion.Slerp(rigidbody.rotation, toRotation, Time.deltaTime * RotationSpeed);
            }
        }
    }

    // Everything related to rigidbody should be done here
    public override void FixedUpdate()
    {
        base.FixedUpdate();

        #region Vector 2
        // MovementVector should be in world space!! Else: bug
        if (characterStatInteraction.mLifeStats.IsDead)
        {
            MovementVector = new Vector2(0, 0);
        }
        else
        {
            MovementVector = mPlayerInput.MovementVector;
        }

        Vector3 newVelocityV = new Vector3(MovementVector.x, 0, MovementVector.y) * MovementSpeed;
        // The change is clamped per axis to MovementSpeed each physics step, and vertical change
        // is zeroed so gravity is left alone.
        Vector3 velocityChangeV = newVelocityV - rigidbody.velocity;
        velocityChangeV.x = Mathf.Clamp(velocityChangeV.x, -MovementSpeed, MovementSpeed);
        velocityChangeV.z = Mathf.Clamp(velocityChangeV.z, -MovementSpeed, MovementSpeed);
        velocityChangeV.y = 0;

        rigidbody.AddForce(velocityChangeV, ForceMode.VelocityChange);

        // Convert from world space into local space for animationVector!!

        Vector3 animateVec = Quaternion.Inverse(transform.rotation) * new Vector3(MovementVector.x, 0, MovementVector.y);
        AnimationVector = new Vector2(animateVec.x, animateVec.z);

        if (MovementVector != Vector2.zero)
        {
        }
        else
        {
            AnimationVector = Vector2.zero;
        }

        #endregion

    }

    private void OnDisable()
    {
        playerAimer.AimHelp -= PlayerAimerOnAimHelp;
    }


}
