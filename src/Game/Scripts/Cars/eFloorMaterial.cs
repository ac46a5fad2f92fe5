/// <summary>
/// The kinds of ground a car's wheels drive on; Reset is ground that puts the car back on the track.
/// </summary>
public enum eFloorMaterial
{
	Tarmac,
	Dirt,
	Grass,
	Reset
}
