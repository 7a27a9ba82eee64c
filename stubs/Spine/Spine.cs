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
        public bool cleared;
        public void Clear() { cleared = true; }
    }

    public class SkeletonAnimator : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public Skeleton skeleton = new Skeleton();
        public bool valid { get; private set; }
        public void Initialize(bool overwrite) { valid = skeletonDataAsset != null; skeleton = new Skeleton(); }
    }
}
