/// <summary>
/// Which marker of the screen a flying point follows.
/// </summary>
public enum PointType
{
	TopBar,
	BottomBar,
	LeftIcon,
	LeftText,
	RightObject,
	RightIcon
}
