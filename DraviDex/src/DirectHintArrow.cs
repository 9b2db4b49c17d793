/*
 * Points an arrow straight along the line between a followed transform and a target, ignoring
 * obstacles. The arrow becomes a child at the follower's origin; a coroutine copies both positions
 * each frame until either transform is gone or the arrow is inactive, and LateUpdate turns the
 * arrow from those copies.
 */
using System.Collections;
using UnityEngine;

public class DirectHintArrow : BaseHintArrow
{
    public Renderer ArrowRenderer;
    private Vector3 mFrom;
    private Vector3 mTo;

    private void Awake ()
    {
        if (ArrowRenderer == null)
        {
            ArrowRenderer = gameObject.GetComponentInChildren<Renderer>();
        }

        gameObject.SetActive( false );
    }

    public override void ActivateArrow ( Transform pFollowTransform, Transform pTarget )
    {
        gameObject.SetActive( true );
        transform.parent = pFollowTransform;
        transform.localPosition = new Vector3( 0, 0, 0 );
        StartCoroutine( GetPathToTarget( pFollowTransform, pTarget ) );
    }

    public override void DeactivateArrow ()
    {
        transform.parent = null;
        gameObject.SetActive( false );
    }

    private IEnumerator GetPathToTarget ( Transform pSource, Transform pTarget )
    {
        while ( pSource != null && pTarget != null && gameObject.activeSelf )
        {
            mFrom = pSource.position;
            mTo = pTarget.position;
            yield return new WaitForEndOfFrame();
        }
        Debug.Log( "Source or target of arrow is null" );
        gameObject.SetActive( false );
    }

    private void UpdateRotation ( Vector3 pSource, Vector3 pTarget)
    {
        // Forward is the direction from the target position back to the source position.
        transform.forward = (pSource - pTarget).normalized;
    }

    private void LateUpdate ()
    {
        // Vector3.zero marks no pending positions, so a source or target exactly at the world
        // origin skips the turn for that frame.
        if (mFrom != Vector3.zero && mTo != Vector3.zero)
        {
            UpdateRotation( mFrom, mTo );

            mFrom = Vector3.zero;
            mTo = Vector3.zero;
        }
    }
}
