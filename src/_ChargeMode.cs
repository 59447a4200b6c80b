/// <summary>
/// Lists four charge modes, Once, Clamp, Loop and PingPong, valued 0 to 3.
/// </summary>
public enum _ChargeMode {
	Once,
	Clamp,
	Loop,
	PingPong
}
