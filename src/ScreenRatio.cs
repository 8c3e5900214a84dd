/// <summary>
/// Enumerator for screen ratio setting.
/// Values are specified as {width}x{height}
/// </summary>
public enum ScreenRatio
{
	/// <summary>
	/// Unity stores enums as integers, so new ratios must not renumber existing ones.
	/// </summary>
	None = 0,
	R16x10 = 1,
	R16x9 = 2,
	R5x3 = 3,
	R4x3 = 4,
	R1x1 = 5,
	R3x2 = 6,
	Custom = 7,
}
