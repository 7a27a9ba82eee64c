using UnityEngine;

namespace OBRERIX.CW
{
    /// <summary>
    /// 介面元件標記。UILayer 的走訪遇到帶有此元件的子節點時，把它交給 AssignWidget
    /// 與 AssignControl，不再往下走訪。
    /// </summary>
    public class Widget : MonoBehaviour
    {
    }
}
