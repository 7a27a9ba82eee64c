using UnityEngine;

namespace OBRERIX.CW
{
    /// <summary>
    /// 介面元件標記。UILayer 的走訪遇到帶有此元件的節點時，不再往下走訪，
    /// 改把它交給 AssignWidget，並把其子節點交給 AssignControl。
    /// </summary>
    public class Widget : MonoBehaviour
    {
    }
}
