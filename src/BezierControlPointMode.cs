/// <summary>
/// Lists three Bezier control point modes: Free, Aligned and Mirrored.
/// </summary>
public enum BezierControlPointMode {
	Free,
	Aligned,
	Mirrored
}
