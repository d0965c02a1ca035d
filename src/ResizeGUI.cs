/*
 * Rescales and repositions a UI transform once after startup, so a layout built for a reference
 * screen fits the current one. deviceType picks the reference: 640x960 phone or 1024x768 tablet.
 * On a phone outside landscape, Start resizes at once; otherwise Update waits a few frames, calls
 * Resize once, then removes the component. Resize takes per-axis ratios of current to reference
 * size, applies the scale mode in type and maps the position proportionally. It can then pin the
 * object a pixel offset from a screen edge and stretch it to the screen's aspect.
 */
using UnityEngine;

public class ResizeGUI : MonoBehaviour
{
    /// <summary>
    /// Reference sizes that current screen sizes are divided by: phone values are portrait (width
    /// less than height) and tablet values landscape, and Resize orients the current screen to
    /// match before dividing.
    /// </summary>
    private const float defaultPhoneX = 640;
    private const float defaultPhoneY = 960;
    private const float defaultTabletX = 1024;
    private const float defaultTabletY = 768;

    [SerializeField]
    public Type type;
    [SerializeField]
    public Relatively relatively;
    [SerializeField]
    public bool moveActive;
    [SerializeField]
    public From moveFrom;
    [SerializeField]
    public float pixels;
    [SerializeField]
    public bool scaleFullActive;
    [SerializeField]
    public bool scaleX;
    [SerializeField]
    public bool scaleY;
    /// <summary>
    /// True selects the tablet reference and multiplier 2; false selects the phone reference and
    /// multiplier 1.6, and lets Start resize at once when the screen is not in landscape.
    /// </summary>
    [SerializeField]
    public bool deviceType = true;

    private float defaultScreenWidth;
    private float defaultScreenHeight;
    private float currentScreenWidth;
    private float currentScreenHeight;
    private float deltaScreenWidth;
    private float deltaScreenHeight;
    private Vector3 currentScale;
    private Vector3 currentPosition;
    private float percentX;
    private float percentY;
    private int times;

    private Transform mTransform;

    void Awake()
    {
        mTransform = transform;
    }

    void Start()
    {
        // Only a phone outside landscape is resized here, at once, and loses the component; every
        // other case waits for the delayed pass in Update.
        if (!deviceType && Screen.orientation != ScreenOrientation.LandscapeLeft && Screen.orientation != ScreenOrientation.LandscapeRight && Screen.orientation != ScreenOrientation.Landscape)
        {
            Resize();
            Destroy(this);
        }
    }

    void Update()
    {
        // Resize runs once, on the fifth Update, because times 0 to 3 fall through. Setting times
        // to -100 keeps this branch from firing again; counting up from -99, the -90 check is
        // reached ten frames later and removes the component.
        if (times >= 4)
        {
            times = -100;
            Resize();
        }
        else if (times == -90)
        {
            Destroy(this);
        }
        times++;
    }

    public enum Type
    {
        No,
        Normal,
        Square,
        FullScreen
    }

    public enum Relatively
    {
        No,
        X,
        Y,
        Both
    }

    public enum From
    {
        Up,
        Bottom,
        Right,
        Left
    }

    public enum Scale
    {
        X,
        Y,
    }

    private void Resize()
    {
        // Extra multiplier used only by the Square and Normal scale modes; FullScreen, the
        // position mapping and the edge move ignore it.
        float k = 2f;
        if (deviceType)
        {
            k = 2f;
            defaultScreenWidth = defaultTabletX;
            defaultScreenHeight = defaultTabletY;

            // The longer side is treated as width, so the ratio compares against the landscape
            // tablet reference whatever the current orientation.
            if (Screen.width > Screen.height)
            {
                currentScreenWidth = Screen.width;
                currentScreenHeight = Screen.height;
            }
            else
            {
                currentScreenWidth = Screen.height;
                currentScreenHeight = Screen.width;
            }

            // Both results of this test turn an X or Y setting into Y and keep No and Both, and
            // the change is written back to the field.
            float rate = currentScreenWidth / currentScreenHeight;
            if (rate < 1.3f)
            {
                if (relatively != Relatively.No && relatively != Relatively.Both)
                {
                    relatively = Relatively.Y;
                }
            }
            else
            {
                if (relatively != Relatively.No && relatively != Relatively.Both)
                {
                    relatively = Relatively.Y;
                }
            }
        }
        else
        {
            k = 1.6f;
            defaultScreenWidth = defaultPhoneX;
            defaultScreenHeight = defaultPhoneY;
            if (Screen.width > Screen.height)
            {
                currentScreenWidth = Screen.height;
                currentScreenHeight = Screen.width;
            }
            else
            {
                currentScreenWidth = Screen.width;
                currentScreenHeight = Screen.height;
            }

            float rate = currentScreenWidth / currentScreenHeight;
            // Screens wider for their height than the reference's 0.667 scale by height: 768x1024
            // gives 0.75. Narrower ones scale by width: 1080x1920 gives 0.5625.
            if (rate > 0.68f)
            {
                if (relatively != Relatively.No && relatively != Relatively.Both)
                {
                    relatively = Relatively.Y;
                }
            }
            else
            {
                if (relatively != Relatively.No && relatively != Relatively.Both)
                {
                    relatively = Relatively.X;
                }
            }
        }


        // A 2048x1536 tablet gives ratios of 2 and 2.
        deltaScreenWidth = currentScreenWidth / defaultScreenWidth;
        deltaScreenHeight = currentScreenHeight / defaultScreenHeight;

        

       

        if (type != Type.No)
        {
            currentScale = mTransform.localScale;
            currentPosition = mTransform.localPosition;
            switch (type)
            {
                case Type.FullScreen:                                              // dostosowuje obraz do jednego z szerokosci lub wyskolosci, rozciaga ekran
                    // x is multiplied by the raw screen aspect over the reference aspect, then 2
                    // is added to x and y. For 1920x1080 against 1024x768 the factor is 1920/1440
                    // = 1.333.
                    mTransform.localScale = new Vector3(mTransform.localScale.x * ((float)Screen.width / (defaultScreenWidth * ((float)Screen.height / defaultScreenHeight))) + 2, mTransform.localScale.y + 2, 1);
                    break;

                case Type.Square:                                                   // twkrzy kwadrat

                    // Square with no single axis becomes Normal for good and Resize reruns. The
                    // return makes the position and move steps run only once, inside the inner
                    // call.
                    if (relatively == Relatively.Both || relatively == Relatively.No)
                    {
                        type = Type.Normal;
                        Resize();
                        return;

                    }
                    else
                    {
                        if (relatively == Relatively.X)
                        {
                            mTransform.localScale = new Vector3(currentScale.x * deltaScreenWidth, currentScale.y * deltaScreenWidth, 1);
                        }

                        else
                        {
                            mTransform.localScale = new Vector3(currentScale.x * deltaScreenHeight, currentScale.y * deltaScreenHeight, 1);
                        }
                        mTransform.localScale = mTransform.localScale * k;
                    }

                    break;

                case Type.Normal:                                 // skaluj zwyk³a skala asi bez sensu

                    // Both stretches each axis on its own; X and Y scale evenly by one axis ratio
                    // and also set z from the x scale; No leaves the scale as it was.
                    if (relatively == Relatively.Both)
                    {
                        mTransform.localScale = new Vector3(currentScale.x * deltaScreenWidth, currentScale.y * deltaScreenHeight, 1);
                        mTransform.localScale = mTransform.localScale * k;
                    }
                    else if (relatively == Relatively.X)
                    {
                        mTransform.localScale = new Vector3(currentScale.x * deltaScreenWidth, currentScale.y * deltaScreenWidth, currentScale.x * deltaScreenWidth);

                        mTransform.localScale = mTransform.localScale * k;
                    }
                    else if (relatively == Relatively.Y)
                    {
                        mTransform.localScale = new Vector3(currentScale.x * deltaScreenHeight, currentScale.y * deltaScreenHeight, currentScale.x * deltaScreenHeight);
                        mTransform.localScale = mTransform.localScale * k;
                    }
                    break;
            }
            // Keeps the position as the same fraction of the screen: x=512 of 1024 gives percentX
            // 2, so on a 2048-wide screen x becomes 1024. A coordinate of zero divides to infinity
            // and stays zero.
            percentX = defaultScreenWidth / currentPosition.x;
            percentY = defaultScreenHeight / currentPosition.y;
            mTransform.localPosition = new Vector3(currentScreenWidth / percentX, currentScreenHeight / percentY, mTransform.localPosition.z);

        }

        if (moveActive)
        {
            // Multiplies the x and y scales of every ancestor, up to and including the one named
            // Anchor, to turn screen pixels into local units. Such an ancestor is needed: reaching
            // the root first leaves parentOfParent null and the next access throws.
            Transform parentOfParent = mTransform.parent;
            float localScaleX = parentOfParent.localScale.x;
            float localScaleY = parentOfParent.localScale.y;

            while (parentOfParent.name != "Anchor")
            {
                parentOfParent = parentOfParent.parent;
                localScaleX = localScaleX * parentOfParent.localScale.x;
                localScaleY = localScaleY * parentOfParent.localScale.y;
            }

            switch (moveFrom)
            {
                case From.Up:
                    // Screen centre is zero, so this sets y pixels below the top edge, scaled by
                    // the height ratio. With height 768, pixels 50, ratio 1 and scale 1, y = 384 -
                    // 50 = 334. The other cases mirror this for the bottom, right and left edges.
                    mTransform.localPosition = new Vector3(mTransform.localPosition.x, (((float)Screen.height * 0.5f) / localScaleY) - ((pixels * deltaScreenHeight) / localScaleY), mTransform.localPosition.z);
                    break;
                case From.Bottom:
                    mTransform.localPosition = new Vector3(mTransform.localPosition.x, (((float)Screen.height * (-0.5f)) / localScaleY) + ((pixels * deltaScreenHeight) / localScaleY), mTransform.localPosition.z);
                    break;
                case From.Right:
                    mTransform.localPosition = new Vector3((((float)Screen.width * 0.5f) / localScaleX) - ((pixels * deltaScreenWidth) / localScaleX), mTransform.localPosition.y, mTransform.localPosition.z);
                    break;
                case From.Left:
                    mTransform.localPosition = new Vector3((((float)Screen.width * (-0.5f)) / localScaleX) + ((pixels * deltaScreenWidth) / localScaleX), mTransform.localPosition.y, mTransform.localPosition.z);
                    break;
            }
        }

        if (scaleFullActive)
        {
            // Same aspect stretch as FullScreen, but the stretched x is divided by the direct
            // parent's x scale before 2 is added, so the object must have a parent.
            mTransform.localScale = new Vector3(mTransform.localScale.x * ((float)Screen.width / (defaultScreenWidth * ((float)Screen.height / defaultScreenHeight))) / transform.parent.localScale.x + 2, mTransform.localScale.y + 2, 1);
        }
    }
}
