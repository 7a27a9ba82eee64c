// Stand-in for the Spine runtime (Spine, Spine.Unity): skeleton assets and animators that keep
// what they are given; nothing is animated or drawn.
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
        public Color color = Color.white;
        public void SetColor(Color c) { color = c; }
        public float A { get { return color.a; } set { color.a = value; } }
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        public void Clear() { }
    }

    public class SkeletonAnimator : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public Skeleton skeleton = new Skeleton();
        public void Initialize(bool overwrite) { skeleton = new Skeleton(); }
    }
}
