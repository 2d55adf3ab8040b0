/// <summary>
/// The axes a movement modifier moves its object along; the values are bit flags (X 1, Y 2, Z 4),
/// so XY is X | Y.
/// </summary>
public enum DirectionEnum
{
	X = 1,
	Y = 2,
	XY = 3,
	Z = 4,
	XZ = 5,
	YZ = 6,
	XYZ = 7
}
