/// <summary>
/// Holds the stored form of a car's customisation: each choice as a string that defaults to empty,
/// a no-decal flag, and two ride heights that default to the float.MaxValue sentinel, which
/// CarCustomisation reads as "use the base height".
/// </summary>
public class CarCustomisationData : ZalnoviaSave
{
	public static readonly float s_no_ride_height = float.MaxValue;

	public string m_caliper_colour = string.Empty;
	public string m_decal_colour = string.Empty;
	public string m_decal = string.Empty;
	public bool m_no_decal = false;
	public string m_body_paint = string.Empty;
	public string m_hood_paint = string.Empty;
	public string m_roof_paint = string.Empty;
	public float m_front_ride_height = s_no_ride_height;
	public float m_rear_ride_height = s_no_ride_height;
	public string m_tyre = string.Empty;
	public string m_wheel_colour = string.Empty;
	public string m_wheel = string.Empty;
	public string m_window_colour = string.Empty;
}
