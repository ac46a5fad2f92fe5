/*
 * Collects, for one car model, every customisation choice that the database tables hold. Each list
 * comes from one FindAll over a table, filtered with the model name. Paints are grouped first by
 * area (body, hood, roof) and then by paint category, so each area runs five scans of the paint
 * table. The lists are filled once in the constructors and are not refreshed afterwards.
 */
using System.Collections.Generic;

public class CarCustomisationOptions
{
	public GUID m_saved_car_ID;
	
	public string m_model_name;

	public List<CarCaliperColourRecord> m_caliper_colours;
	public List<CarDecalColourRecord> m_decal_colours;
	public List<CarDecalRecord> m_decals;
	public CarCustomisationPaintOptions m_body_paints;
	public CarCustomisationPaintOptions m_hood_paints;
	public CarCustomisationPaintOptions m_roof_paints;
	public List<CarRideHeightRecord> m_ride_heights;
	public List<CarTyreRecord> m_tyres;
	public List<CarWheelColourRecord> m_wheel_colours;
	public List<CarWheelRecord> m_wheels;
	public List<CarWindowColourRecord> m_window_colours;

	/// <summary>
	/// The saved car ID and model name are only stored here. Every table query uses a
	/// StringRecordComparison built from car_model.
	/// </summary>
	public CarCustomisationOptions(GUID saved_car_ID, string car_model, CarCustomisationDatabase database)
	{
		m_saved_car_ID = saved_car_ID;
		m_model_name = car_model;
		
		m_caliper_colours = database.CarCaliperColoursTable().FindAll(new StringRecordComparison(car_model));
		m_decal_colours = database.CarDecalColoursTable().FindAll(new StringRecordComparison(car_model));
		m_decals = database.CarDecalsTable().FindAll(new StringRecordComparison(car_model));
		// Each paint area gets its own options object, so the paint table is scanned fifteen times
		// in all for one model.
		m_body_paints = new CarCustomisationPaintOptions(car_model, database, PaintAreaCategory.Body);
		m_hood_paints = new CarCustomisationPaintOptions(car_model, database, PaintAreaCategory.Hood);
		m_roof_paints = new CarCustomisationPaintOptions(car_model, database, PaintAreaCategory.Roof);
		m_ride_heights = database.CarRideHeightsTable().FindAll(new StringRecordComparison(car_model));
		m_tyres = database.CarTyresTable().FindAll(new StringRecordComparison(car_model));
		m_wheel_colours = database.CarWheelColoursTable().FindAll(new StringRecordComparison(car_model));
		m_wheels = database.CarWheelsTable().FindAll(new StringRecordComparison(car_model));
		m_window_colours = database.CarWindowColoursTable().FindAll(new StringRecordComparison(car_model));
	}
}

/// <summary>
/// Holds the paint choices for one area, with one list per paint category.
/// </summary>
public class CarCustomisationPaintOptions
{
	public List<CarPaintRecord> m_solid_paints;
	public List<CarPaintRecord> m_pearlescent_paints;
	public List<CarPaintRecord> m_matt_paints;
	public List<CarPaintRecord> m_metallic_paints;
	public List<CarPaintRecord> m_special_paints;

	/// <summary>
	/// Each list comes from a separate FindAll over the paint table, using a comparison built from
	/// the model, this area and one category.
	/// </summary>
	public CarCustomisationPaintOptions(string car_model, CarCustomisationDatabase database, PaintAreaCategory area_category)
	{
		m_solid_paints = database.CarPaintsTable().FindAll(new CarPaintRecord.CarPaintAreaCategoryPaintCategoryComparison(car_model, area_category, PaintCategory.Solid));
		m_pearlescent_paints = database.CarPaintsTable().FindAll(new CarPaintRecord.CarPaintAreaCategoryPaintCategoryComparison(car_model, area_category, PaintCategory.Pearlescent));
		m_matt_paints = database.CarPaintsTable().FindAll(new CarPaintRecord.CarPaintAreaCategoryPaintCategoryComparison(car_model, area_category, PaintCategory.Matt));
		m_metallic_paints = database.CarPaintsTable().FindAll(new CarPaintRecord.CarPaintAreaCategoryPaintCategoryComparison(car_model, area_category, PaintCategory.Metallic));
		m_special_paints = database.CarPaintsTable().FindAll(new CarPaintRecord.CarPaintAreaCategoryPaintCategoryComparison(car_model, area_category, PaintCategory.Special));
	}
}
