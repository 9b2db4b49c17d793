/*
 * Mouse control for a camera path animator on the same object. Releasing the left button toggles
 * between play and pause, and releasing the right button seeks to the start and plays.
 */
using UnityEngine;


public class SimplePathControl : MonoBehaviour
{
    private CameraPathBezierAnimator animator;

    public SimplePathControl()
    {
    }

    private void Start()
    {
        animator = GetComponent<CameraPathBezierAnimator>();
    }

    private void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            if (animator.isPlaying)
            {
                animator.Pause();
            }
            else
            {
                animator.Play();
            }
        }
        if (Input.GetMouseButtonUp(1))
        {
            animator.Seek(0f);
            if (!animator.isPlaying)
            {
                animator.Play();
            }
        }
    }
}
