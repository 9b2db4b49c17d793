// Stand-in for the Unity engine (UnityEngine): Transform, position, rotation and scale in a parent chain, with real vector maths.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();
        Vector3 mLocalPosition = Vector3.zero;
        Quaternion mLocalRotation = Quaternion.identity;
        Vector3 mLocalScale = Vector3.one;

        internal Transform()
        {
        }

        #region Hierarchy

        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value); }
        }

        // Keeps the world position, rotation and scale, as Unity does; activation follows the new parent.
        void SetParent(Transform parent)
        {
            Vector3 position = this.position;
            Quaternion rotation = this.rotation;
            Vector3 scale = lossyScale;
            List<GameObject> subtree = new List<GameObject>(mGameObject.Subtree());
            List<bool> before = subtree.ConvertAll(g => g.activeInHierarchy);
            SetParentRaw(parent);
            this.position = position;
            this.rotation = rotation;
            Vector3 parentScale = (object)mParent == null ? Vector3.one : mParent.lossyScale;
            mLocalScale = new Vector3(Divide(scale.x, parentScale.x), Divide(scale.y, parentScale.y), Divide(scale.z, parentScale.z));
            GameObject.ApplyActivation(subtree, before);
        }

        static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        internal void SetParentRaw(Transform parent)
        {
            if ((object)mParent != null)
            {
                mParent.mChildren.Remove(this);
            }
            mParent = parent;
            if ((object)parent != null)
            {
                parent.mChildren.Add(this);
            }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while ((object)t.mParent != null)
                {
                    t = t.mParent;
                }
                return t;
            }
        }

        public int GetChildCount()
        {
            return mChildren.Count;
        }

        public Transform GetChild(int index)
        {
            return mChildren[index];
        }

        public IEnumerator GetEnumerator()
        {
            // Walks a copy of the child list, so reparenting children inside a foreach still
            // visits each of them, unlike Unity's enumerator, which reads the live children by
            // index and can skip some.
            return new List<Transform>(mChildren).GetEnumerator();
        }

        public Transform Find(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.mChildren)
                {
                    if (child.mGameObject.mName == part)
                    {
                        next = child;
                        break;
                    }
                }
                if ((object)next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        #endregion

        #region Position, rotation, scale

        public Vector3 localPosition
        {
            get { return mLocalPosition; }
            set { mLocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return mLocalRotation; }
            set { mLocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return mLocalScale; }
            set { mLocalScale = value; }
        }

        public Vector3 position
        {
            get { return (object)mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
            set { mLocalPosition = (object)mParent == null ? value : mParent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
            set { mLocalRotation = (object)mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }

        /// <summary>
        /// Only settable here; Unity also lets the angles be read back.
        /// </summary>
        public Vector3 localEulerAngles
        {
            set { mLocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return (object)mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 local = mLocalPosition + mLocalRotation * Vector3.Scale(mLocalScale, point);
            return (object)mParent == null ? local : mParent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = (object)mParent == null ? point : mParent.InverseTransformPoint(point);
            Vector3 p = Quaternion.Inverse(mLocalRotation) * (local - mLocalPosition);
            return new Vector3(Divide(p.x, mLocalScale.x), Divide(p.y, mLocalScale.y), Divide(p.z, mLocalScale.z));
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        #endregion

        internal void CopyLocal(Transform from)
        {
            mLocalPosition = from.mLocalPosition;
            mLocalRotation = from.mLocalRotation;
            mLocalScale = from.mLocalScale;
        }
    }
}
