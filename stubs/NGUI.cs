// Stand-in for NGUI: UISprite, and UICenterOnChild, whose CenterOn is the host's swipe.
using UnityEngine;

public class UISprite : MonoBehaviour
{
    public string spriteName;
}

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public OnCenterCallback onCenter;

    public void CenterOn(Transform target)
    {
        transform.localPosition = Vector3.zero - target.localPosition;
        if (onCenter != null) onCenter(target.gameObject);
    }
}
