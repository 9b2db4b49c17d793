/*
 * Reports movement speed straight from the Speed value of mBaseStats.
 */
using UnityEngine;

public class BaseMovement : BaseComponent,IMovable {



    public float MovementSpeed {
        get { return mBaseStats.Speed; }
    }
}
