/// <summary>
/// Applies dpTablet to one edge or axis of this RectTransform, and only when ScreenSizeUtils.IsTablet() is true. The
/// other component of the changed vector is kept.
/// </summary>
public class AndroidDPScaler : UnityEngine.MonoBehaviour
{
    public int dpTablet;
    public Position position;
    
    public enum Position
    {
        Left,
        Right,
        Top,
        Bottom,
        PosX,
        PosY
    }
    private void Start()
    {
        int dp;
        // When ScreenSizeUtils.IsTablet() is false the layout stays as authored and dpTablet is ignored.
        if (ScreenSizeUtils.IsTablet())
            dp = dpTablet;
        else
            return;
        // The cast throws if this object has no RectTransform.
        var rectTransform = (UnityEngine.RectTransform)transform;
        switch (position)
        {
            // The value is used as is, with no unit conversion. For example, dpTablet 24 with Left
            // gives offsetMin (24, y).
            case Position.Left:
                rectTransform.offsetMin = new UnityEngine.Vector2(dp, rectTransform.offsetMin.y);
                break;
            case Position.Right:
                rectTransform.offsetMax = new UnityEngine.Vector2(dp, rectTransform.offsetMax.y);
                break;
            case Position.Top:
                rectTransform.offsetMax = new UnityEngine.Vector2(rectTransform.offsetMax.x, dp);
                break;
            case Position.Bottom:
                rectTransform.offsetMin = new UnityEngine.Vector2(rectTransform.offsetMin.x, dp);
                break;
            case Position.PosX:
                rectTransform.anchoredPosition3D = new UnityEngine.Vector3(dp, rectTransform.anchoredPosition3D.y, rectTransform.anchoredPosition3D.z);
                break;
            case Position.PosY:
                rectTransform.anchoredPosition3D = new UnityEngine.Vector3(rectTransform.anchoredPosition3D.x, dp, rectTransform.anchoredPosition3D.z);
                break;
        }
    }
}
