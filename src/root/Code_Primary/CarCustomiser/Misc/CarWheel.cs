/// <summary>
/// Fixed indices for the four wheel positions, with Count giving the total.
/// </summary>
public static class CarWheel
{
	public static int FrontLeft = 0;
	public static int FrontRight = 1;
	public static int RearLeft = 2;
	public static int RearRight = 3;
	public static int Count = 4;
}
