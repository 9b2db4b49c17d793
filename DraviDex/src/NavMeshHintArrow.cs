/*
 * Points an arrow along the first leg of a navigation-mesh path from a followed transform to a
 * target. Activation parents the arrow at the follower's origin and starts a coroutine that
 * recalculates the path each frame and stores its first two corners; LateUpdate then turns the
 * arrow from those corners and clears them. The coroutine ends, deactivating the arrow, once
 * either transform is gone or the arrow is inactive.
 */
using UnityEngine;
using System.Collections;


public class NavMeshHintArrow : BaseHintArrow
{
    public Renderer ArrowRenderer;
    public int PassableMask;
    private Vector3 mFrom;
    private Vector3 mTo;

    private void Awake ()
    {
        if (ArrowRenderer == null)
        {
            ArrowRenderer = gameObject.GetComponentInChildren<Renderer>( );
        }

        // Single-bit mask: paths may cross only the navmesh layer named Default.
        PassableMask = 1 << NavMesh.GetNavMeshLayerFromName( "Default" );
        gameObject.SetActive( false );
    }

    public override void ActivateArrow ( Transform pFollowTransform, Transform pTarget )
    {
        gameObject.SetActive( true );
        transform.parent =pFollowTransform;
        transform.localPosition = new Vector3( 0, 0, 0 );
        StartCoroutine( GetPathToTarget( pFollowTransform, pTarget ) );
    }

    public override void DeactivateArrow ()
    {
        transform.parent = null;
        gameObject.SetActive( false );
    }

    private IEnumerator GetPathToTarget (Transform pSource, Transform pTarget )
    {
        while (pSource != null && pTarget != null && gameObject.activeSelf )
        {
            NavMeshPath mPath = new NavMeshPath ();
            NavMesh.CalculatePath( pSource.position, pTarget.position, PassableMask, mPath );
            // An incomplete path (partial or invalid) is worked out again on the next frame.
            if ( mPath.status != NavMeshPathStatus.PathComplete )
            {
                yield return new WaitForEndOfFrame();
                continue;
            }

            if (!ArrowRenderer.enabled)
            {
                ArrowRenderer.enabled = true;
            }

            // Only the first segment is used, so around an obstacle the arrow shows the next turn
            // rather than the straight line to the target.
            mFrom = mPath.corners[0];
            mTo = mPath.corners[1];
            yield return new WaitForEndOfFrame();
        }
        Debug.Log( "Source or target of arrow is null" );
        gameObject.SetActive( false );
    }

    private void UpdateRotation (Vector3 pSource, Vector3 pTarget)
    {
        transform.forward = (pSource - pTarget).normalized;
    }

    private void LateUpdate()
    {
        if ( mFrom != Vector3.zero && mTo != Vector3.zero )
        {
            UpdateRotation( mFrom, mTo );

            mFrom = Vector3.zero;
            mTo = Vector3.zero;
        }
    }
}
