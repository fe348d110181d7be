/// <summary>
/// How a SplineWalker goes on at the end of its spline.
/// </summary>
public enum SplineWalkerMode
{
	Once,
	Loop,
	PingPong
}
