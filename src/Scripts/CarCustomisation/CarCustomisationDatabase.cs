using UnityEngine;

/// <summary>
/// The customisation spreadsheets (paints, colours, decals, wheels, tyres, ride heights) and the tables of
/// each car's options made from them, each table made on first use.
/// </summary>
public class CarCustomisationDatabase : MonoBehaviour
{
	[SerializeField] private PaintColours m_paint_colours;
	[SerializeField] private PaintFinishes m_paint_finishes;
	[SerializeField] private Paints m_paints;
	[SerializeField] private Colours m_colours;
	[SerializeField] private Decals m_decals;
	[SerializeField] private RideHeights m_ride_heights;
	[SerializeField] private TyreModels m_tyre_models;
	[SerializeField] private WheelModels m_wheel_models;

	[SerializeField] private CarPaints m_car_paints;
	[SerializeField] private CarCaliperColours m_car_caliper_colours;
	[SerializeField] private CarDecalColours m_car_decal_colours;
	[SerializeField] private CarDecals m_car_decals;
	[SerializeField] private CarRideHeights m_car_ride_heights;
	[SerializeField] private CarTyres m_car_tyres;
	[SerializeField] private CarWheelColours m_car_wheel_colours;
	[SerializeField] private CarWheels m_car_wheels;
	[SerializeField] private CarWindowColours m_car_window_colours;

	private ColoursTable m_colours_table;

	private CarPaintsTable m_car_paints_table;
	private CarCaliperColoursTable m_car_caliper_colours_table;
	private CarDecalColoursTable m_car_decal_colours_table;
	private CarDecalsTable m_car_decals_table;
	private CarRideHeightsTable m_car_ride_heights_table;
	private CarTyresTable m_car_tyres_table;
	private CarWheelColoursTable m_car_wheel_colours_table;
	private CarWheelsTable m_car_wheels_table;
	private CarWindowColoursTable m_car_window_colours_table;

	public CarPaintsTable CarPaintsTable()
	{
		return m_car_paints_table ?? (m_car_paints_table = new CarPaintsTable(m_car_paints,
			new PaintsTable(m_paints, new PaintColoursTable(m_paint_colours), new PaintFinishesTable(m_paint_finishes))));
	}

	public CarCaliperColoursTable CarCaliperColoursTable()
	{
		return m_car_caliper_colours_table ?? (m_car_caliper_colours_table = new CarCaliperColoursTable(m_car_caliper_colours, ColoursTable()));
	}

	public CarDecalColoursTable CarDecalColoursTable()
	{
		return m_car_decal_colours_table ?? (m_car_decal_colours_table = new CarDecalColoursTable(m_car_decal_colours, ColoursTable()));
	}

	public CarDecalsTable CarDecalsTable()
	{
		return m_car_decals_table ?? (m_car_decals_table = new CarDecalsTable(m_car_decals, new DecalsTable(m_decals)));
	}

	public CarRideHeightsTable CarRideHeightsTable()
	{
		return m_car_ride_heights_table ?? (m_car_ride_heights_table = new CarRideHeightsTable(m_car_ride_heights, new RideHeightsTable(m_ride_heights)));
	}

	public CarTyresTable CarTyresTable()
	{
		return m_car_tyres_table ?? (m_car_tyres_table = new CarTyresTable(m_car_tyres, new TyreModelsTable(m_tyre_models)));
	}

	public CarWheelColoursTable CarWheelColoursTable()
	{
		return m_car_wheel_colours_table ?? (m_car_wheel_colours_table = new CarWheelColoursTable(m_car_wheel_colours, ColoursTable()));
	}

	public CarWheelsTable CarWheelsTable()
	{
		return m_car_wheels_table ?? (m_car_wheels_table = new CarWheelsTable(m_car_wheels, new WheelModelsTable(m_wheel_models)));
	}

	public CarWindowColoursTable CarWindowColoursTable()
	{
		return m_car_window_colours_table ?? (m_car_window_colours_table = new CarWindowColoursTable(m_car_window_colours, ColoursTable()));
	}

	private ColoursTable ColoursTable()
	{
		return m_colours_table ?? (m_colours_table = new ColoursTable(m_colours));
	}
}
