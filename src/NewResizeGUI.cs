/*
 * Uniformly shrinks this transform when the screen is narrower than a reference aspect. Phone mode
 * compares long side over short side against 1.3; tablet mode compares short over long against
 * 0.65. Tablets not in landscape resize in Start and drop the component at once; otherwise Update
 * resizes on its third frame and destroys the component about ten frames later.
 */
using UnityEngine;

public class NewResizeGUI : MonoBehaviour 
{
	private const float defaultPhoneX = 640.0f;
	private const float defaultPhoneY = 960.0f;
	
	private const float defaultTabletX = 1024.0f;
	private const float defaultTabletY = 768.0f;
	
	[SerializeField]
	public bool deviceType = true; // true - phone, false - tablet
	
	private float currentScreenWidth;
	private float currentScreenHeight;
	
	private int times;
	private Transform mTransform;
	
	private void Awake()
	{
		mTransform = transform;
	}
	
	private void Start()
	{
		if(!deviceType && Screen.orientation != ScreenOrientation.LandscapeLeft && Screen.orientation != ScreenOrientation.LandscapeRight && Screen.orientation != ScreenOrientation.Landscape)
		{
			Resize();
			Destroy(this);
		}
	}
	
	void Update()
	{
		if(times >= 2)
		{
			// Setting -100 stops further resizes; counting up from -99 reaches -90 about ten
			// frames later.
			times = -100;
			Resize();
		}
		else if(times == -90)
		{
			Destroy(this);
		}
		
		times++;
	}
	
	private void Resize()
	{
		if(deviceType)
		{
			if(Screen.width > Screen.height)
			{
				currentScreenWidth  = Screen.width;
				currentScreenHeight = Screen.height;
			}
			else
			{
				currentScreenWidth  = Screen.height;
				currentScreenHeight = Screen.width;
			}
		
			float current = currentScreenWidth / (currentScreenHeight * 1.0f);
		
			if(current < 1.3f)
			{
				// Scale drops 0.055 per whole 0.05 of ratio below 1.33; example: 1280×1024 gives
				// 1.25, (0.08×20)=1.6 truncates to 1, scale 0.945.
				float scale = 1.0f - ((int)((1.33f - current) * 10.0f / 0.5f) * 0.055f);
				mTransform.localScale = new Vector3(scale, scale, scale);
			}
		}
		else
		{
			if(Screen.width > Screen.height)
			{
				currentScreenWidth  = Screen.height;
				currentScreenHeight = Screen.width;
			}
			else
			{
				currentScreenWidth  = Screen.width;
				currentScreenHeight = Screen.height;
			}
		
			float current = currentScreenWidth / (currentScreenHeight * 1.0f);
		
			if(current < 0.65f)
			{
				// Example: a 16:9 screen gives 0.5625, (0.0975×40)=3.9 truncates to 3, so scale is
				// 1 − 0.171 = 0.829.
				float scale = 1.0f - ((int)((0.66f - current) * 10.0f / 0.25f) * 0.057f);
				mTransform.localScale = new Vector3(scale, scale, scale);
			}
		}
	}
}
