/*
 * Keeps an editable copy of a car's first variant in step with a set of customisation records, so
 * the car can be shown with the chosen parts and paint. Each option has a pair of methods. A
 * public setter stores the record, then a private UpdateVariant step copies either the record's
 * values or the base variant's values into the copy, and a visuals-changed event is routed
 * globally. SetRecords swaps the whole record set and rebuilds every option in one pass. The base
 * variant is only read, so clearing an option restores its original look, and SaveToProfile writes
 * the records into the saved car that matches the stored ID.
 */
using UnityEngine;

public class CarCustomisation
{
	CarData m_car_data;

	GUID m_saved_car_ID;
	CarVariant m_variant;
	CarVariant m_base_variant;
	
	CarCustomisationRecords m_records = null;

	float m_base_ride_height_rake;

	public CarCustomisation(GUID saved_car_ID, CarData car_data, CarCustomisationRecords records)
	{
		m_car_data = car_data;
		m_saved_car_ID = saved_car_ID;
		// Variants[0] is the reference look and is only read for fallbacks; every edit goes to the
		// clone.
		m_base_variant = car_data.Variants[0];
		m_variant = m_base_variant.Clone();
		// A fresh records object is assigned first so that SetRecords below sees a different
		// reference and runs every update step for the records passed in.
		m_records = new CarCustomisationRecords();

		// Rake is the rear wheel offset minus the front one on the unmodified variant, for example
		// 0.3 - 0.1 = 0.2. UpdateVariantFrontRideHeight subtracts it from the stored front height.
		m_base_ride_height_rake = m_variant.RearWheelOffsets.y - m_variant.FrontWheelOffsets.y;

		// Use maximum steering angle for customisation display
		m_variant.SteerAngle = -30f;
		
		SetRecords(records);
	}

	/// <summary>
	/// The check is by reference. Passing the object already held changes nothing and routes no
	/// event. A different object rebuilds every option from it and routes a single visuals-changed
	/// event at the end.
	/// </summary>
	public void SetRecords(CarCustomisationRecords records)
	{
		bool new_records = m_records != records;
		m_records = records;

		if (new_records)
		{
			UpdateVariantCaliperColour();
			UpdateVariantDecalColour();
			UpdateVariantDecal();
			UpdateVariantBodyPaint();
			UpdateVariantHoodPaint();
			UpdateVariantRoofPaint();
			UpdateVariantFrontRideHeight();
			UpdateVariantRearRideHeight();
			UpdateVariantTyre();
			UpdateVariantWheelColour();
			UpdateVariantWheel();
			UpdateVariantWindowColour();
			
			VariantUpdated();
		}
	}
	
	public CarData CarData()
	{
		return m_car_data;
	}

	public GUID SavedCarID()
	{
		return m_saved_car_ID;
	}
	
	public CarCustomisationRecords Records()
	{
		return m_records;
	}
	
	public CarVariant BaseVariant()
	{
		return m_base_variant;
	}
	
	public CarVariant Variant()
	{
		return m_variant;
	}

	/// <summary>
	/// Routes the visuals-changed event without touching the records or the variant.
	/// </summary>
	public void ApplyVariant()
	{
		VariantUpdated();
	}
	
	public CarCaliperColourRecord CaliperColour()
	{
		return m_records.m_caliper_colour;
	}
	
	public CarDecalColourRecord DecalColour()
	{
		return m_records.m_decal_colour;
	}

	public CarDecalRecord Decal()
	{
		return m_records.m_decal;
	}
	
	public CarPaintRecord BodyPaint()
	{
		return m_records.m_body_paint;
	}
	
	public CarPaintRecord HoodPaint()
	{
		return m_records.m_hood_paint;
	}
	
	public CarPaintRecord RoofPaint()
	{
		return m_records.m_roof_paint;
	}
	
	/// <summary>
	/// Returns the stored front height, or the base front wheel offset when the record holds the
	/// s_no_ride_height sentinel. When a height is stored, this returns the record value itself,
	/// not the rake-adjusted offset written into the variant.
	/// </summary>
	public float FrontRideHeight()
	{
		if (m_records.m_front_ride_height != CarCustomisationData.s_no_ride_height)
		{
			return m_records.m_front_ride_height;
		}
		return m_base_variant.FrontWheelOffsets.y;
	}

	/// <summary>
	/// Works the same way as FrontRideHeight for the rear. Here the stored value equals the
	/// variant's rear offset because no rake is applied.
	/// </summary>
	public float RearRideHeight()
	{
		if (m_records.m_rear_ride_height != CarCustomisationData.s_no_ride_height)
		{
			return m_records.m_rear_ride_height;
		}
		return m_base_variant.RearWheelOffsets.y;
	}

	public CarTyreRecord Tyre()
	{
		return m_records.m_tyre;
	}

	public CarWheelColourRecord WheelColour()
	{
		return m_records.m_wheel_colour;
	}

	public CarWheelRecord Wheel()
	{
		return m_records.m_wheel;
	}

	public CarWindowColourRecord WindowColour()
	{
		return m_records.m_window_colour;
	}

	/// <summary>
	/// Every UpdateVariant method follows this pattern: a non-null record supplies the value, and
	/// null copies the base variant's value back, so clearing a record undoes its effect.
	/// </summary>
	void UpdateVariantCaliperColour()
	{
		if (m_records.m_caliper_colour != null)
		{
			m_variant.BrakeCaliperQuadTint1 = m_records.m_caliper_colour.Colour().ColorProperties();
		}
		else
		{
			m_variant.BrakeCaliperQuadTint1 = m_base_variant.BrakeCaliperQuadTint1;
		}
	}

	/// <summary>
	/// The setters compare by reference and skip both the update and the event when nothing
	/// changed. Passing null clears the choice back to the base look.
	/// </summary>
	public void SetCaliperColour(CarCaliperColourRecord caliper_colour)
	{
		if (m_records.m_caliper_colour != caliper_colour)
		{
			m_records.m_caliper_colour = caliper_colour;
			UpdateVariantCaliperColour();
			VariantUpdated();
		}
	}
	
	void UpdateVariantDecalColour()
	{
		// A decal colour record turns on the four-way tint. A null colour slot leaves whatever
		// tint that slot already holds in the variant, while the four opacities are replaced in
		// this branch.
		if (m_records.m_decal_colour != null)
		{
			m_variant.DecalQuadTint = true;

			if (m_records.m_decal_colour.Colour1() != null)
			{
				m_variant.DecalQuadTint1 = m_records.m_decal_colour.Colour1().ColorProperties();
			}
			if (m_records.m_decal_colour.Colour2() != null)
			{
				m_variant.DecalQuadTint2 = m_records.m_decal_colour.Colour2().ColorProperties();
			}
			if (m_records.m_decal_colour.Colour3() != null)
			{
				m_variant.DecalQuadTint3 = m_records.m_decal_colour.Colour3().ColorProperties();
			}
			if (m_records.m_decal_colour.Colour4() != null)
			{
				m_variant.DecalQuadTint4 = m_records.m_decal_colour.Colour4().ColorProperties();
			}
			m_variant.DecalOpacities = new Vector4(m_records.m_decal_colour.Opacity1(), m_records.m_decal_colour.Opacity2(), m_records.m_decal_colour.Opacity3(), m_records.m_decal_colour.Opacity4());
		}
		else
		{
			m_variant.DecalQuadTint = m_base_variant.DecalQuadTint;
			m_variant.DecalQuadTint1 = m_base_variant.DecalQuadTint1;
			m_variant.DecalQuadTint2 = m_base_variant.DecalQuadTint2;
			m_variant.DecalQuadTint3 = m_base_variant.DecalQuadTint3;
			m_variant.DecalQuadTint4 = m_base_variant.DecalQuadTint4;
			m_variant.DecalOpacities = m_base_variant.DecalOpacities;
		}
	}

	public void SetDecalColour(CarDecalColourRecord decal_colour)
	{
		if (m_records.m_decal_colour != decal_colour)
		{
			m_records.m_decal_colour = decal_colour;
			UpdateVariantDecalColour();
			VariantUpdated();
		}
	}

	/// <summary>
	/// There are three states: a chosen decal, an explicit no-decal flag that blanks the albedo,
	/// and neither, which falls back to the base decal. A chosen decal takes priority over the
	/// flag.
	/// </summary>
	void UpdateVariantDecal()
	{
		if (m_records.m_decal != null)
		{
			m_variant.DecalAlbedo = m_records.m_decal.Decal().Decal();
		}
		else if (m_records.m_no_decal)
		{
			m_variant.DecalAlbedo = string.Empty;
		}
		else
		{
			m_variant.DecalAlbedo = m_base_variant.DecalAlbedo;
		}
	}
	
	/// <summary>
	/// Setting a decal clears the no-decal flag. Setting null leaves the flag as it is, so the
	/// result is either no decal or the base decal, depending on earlier calls.
	/// </summary>
	public void SetDecal(CarDecalRecord decal)
	{
		if (m_records.m_decal != decal)
		{
			m_records.m_decal = decal;
			if (m_records.m_decal != null)
			{
				m_records.m_no_decal = false;
			}
			UpdateVariantDecal();
			VariantUpdated();
		}
	}

	/// <summary>
	/// Forces the empty-albedo state and drops any chosen decal. It does nothing when the flag is
	/// already set.
	/// </summary>
	public void ClearDecal()
	{
		if (!m_records.m_no_decal)
		{
			m_records.m_decal = null;
			m_records.m_no_decal = true;
			UpdateVariantDecal();
			VariantUpdated();
		}
	}

	/// <summary>
	/// Body paint fills two variant fields: the colour comes from the paint's colour entry and the
	/// material from its finish entry.
	/// </summary>
	void UpdateVariantBodyPaint()
	{
		if (m_records.m_body_paint != null)
		{
			m_variant.DefaultColorProperties = m_records.m_body_paint.PaintRecord().PaintColour().PaintColourProperties();
			m_variant.DefaultMaterialProperties = m_records.m_body_paint.PaintRecord().PaintFinish().PaintMaterialProperties();
		}
		else
		{
			m_variant.DefaultColorProperties = m_base_variant.DefaultColorProperties;
			m_variant.DefaultMaterialProperties = m_base_variant.DefaultMaterialProperties;
		}
	}

	public void SetBodyPaint(CarPaintRecord body_paint)
	{
		if (m_records.m_body_paint != body_paint)
		{
			m_records.m_body_paint = body_paint;
			UpdateVariantBodyPaint();
			VariantUpdated();
		}
	}

	void UpdateVariantHoodPaint()
	{
		if (m_records.m_hood_paint != null)
		{
			// Overrides are currently exclusively owned by the customisation system
			m_variant.BonnetColorProperties = m_records.m_hood_paint.PaintRecord().PaintColour().PaintColourProperties();
			m_variant.BonnetMaterialProperties = m_records.m_hood_paint.PaintRecord().PaintFinish().PaintMaterialProperties();
			m_variant.BonnetPropertyOverrides = new CarVariant.PaintPropertyOverrides(true, true, false);
		}
		else
		{
			m_variant.BonnetColorProperties = m_base_variant.BonnetColorProperties;
			m_variant.BonnetMaterialProperties = m_base_variant.BonnetMaterialProperties;
			m_variant.BonnetPropertyOverrides = m_base_variant.BonnetPropertyOverrides;
		}
	}

	public void SetHoodPaint(CarPaintRecord hood_paint)
	{
		if (m_records.m_hood_paint != hood_paint)
		{
			m_records.m_hood_paint = hood_paint;
			UpdateVariantHoodPaint();
			VariantUpdated();
		}
	}

	void UpdateVariantRoofPaint()
	{
		if (m_records.m_roof_paint != null)
		{
			// Overrides are currently exclusively owned by the customisation system
			m_variant.RoofColorProperties = m_records.m_roof_paint.PaintRecord().PaintColour().PaintColourProperties();
			m_variant.RoofMaterialProperties = m_records.m_roof_paint.PaintRecord().PaintFinish().PaintMaterialProperties();
			m_variant.RoofPropertyOverrides = new CarVariant.PaintPropertyOverrides(true, true, false);
		}
		else
		{
			m_variant.RoofColorProperties = m_base_variant.RoofColorProperties;
			m_variant.RoofMaterialProperties = m_base_variant.RoofMaterialProperties;
			m_variant.RoofPropertyOverrides = m_base_variant.RoofPropertyOverrides;
		}
	}

	public void SetRoofPaint(CarPaintRecord roof_paint)
	{
		if (m_records.m_roof_paint != roof_paint)
		{
			m_records.m_roof_paint = roof_paint;
			UpdateVariantRoofPaint();
			VariantUpdated();
		}
	}

	/// <summary>
	/// The front offset is the stored height minus the base rake. With a base front of 0.1 and a
	/// rear of 0.3 (rake 0.2), a stored 0.5 gives a front offset of 0.3, and the sentinel restores
	/// 0.1.
	/// </summary>
	void UpdateVariantFrontRideHeight()
	{
		if (m_records.m_front_ride_height != CarCustomisationData.s_no_ride_height)
		{
			m_variant.FrontWheelOffsets.y = m_records.m_front_ride_height - m_base_ride_height_rake;
		}
		else
		{
			m_variant.FrontWheelOffsets.y = m_base_variant.FrontWheelOffsets.y;
		}
	}

	/// <summary>
	/// Ride heights are compared by value. Passing s_no_ride_height clears the override.
	/// </summary>
	public void SetFrontRideHeight(float height)
	{
		if (m_records.m_front_ride_height != height)
		{
			m_records.m_front_ride_height = height;
			UpdateVariantFrontRideHeight();
			VariantUpdated();
		}
	}
	
	void UpdateVariantRearRideHeight()
	{
		if (m_records.m_rear_ride_height != CarCustomisationData.s_no_ride_height)
		{
			m_variant.RearWheelOffsets.y = m_records.m_rear_ride_height;
		}
		else
		{
			m_variant.RearWheelOffsets.y = m_base_variant.RearWheelOffsets.y;
		}
	}

	public void SetRearRideHeight(float height)
	{
		if (m_records.m_rear_ride_height != height)
		{
			m_records.m_rear_ride_height = height;
			UpdateVariantRearRideHeight();
			VariantUpdated();
		}
	}

	void UpdateVariantTyre()
	{
		if (m_records.m_tyre != null)
		{
		}
	}
	
	public void SetTyre(CarTyreRecord tyre)
	{
		if (m_records.m_tyre != tyre)
		{
			m_records.m_tyre = tyre;
			UpdateVariantTyre();
			VariantUpdated();
		}
	}

	void UpdateVariantWheelColour()
	{
		if (m_records.m_wheel_colour != null)
		{
			// Disable base variant's separate wheel colour logic, use single colour across all wheels
			m_variant.SeparateWheelColors = false;
			m_variant.FrontWheelTripleColors = false;
			// Only the first front wheel colour slot is written; the other wheel colour slots keep
			// their current values.
			m_variant.FrontWheelColors1 = m_records.m_wheel_colour.Colour().ColorProperties();
		}
		else
		{
			m_variant.SeparateWheelColors = m_base_variant.SeparateWheelColors;
			m_variant.FrontWheelTripleColors = m_base_variant.FrontWheelTripleColors;
			m_variant.FrontWheelColors1 = m_base_variant.FrontWheelColors1;
		}
	}

	public void SetWheelColour(CarWheelColourRecord wheel_colour)
	{
		if (m_records.m_wheel_colour != wheel_colour)
		{
			m_records.m_wheel_colour = wheel_colour;
			UpdateVariantWheelColour();
			VariantUpdated();
		}
	}
	
	void UpdateVariantWheel()
	{
		if (m_records.m_wheel != null)
		{
		}
	}

	public void SetWheel(CarWheelRecord wheel)
	{
		if (m_records.m_wheel != wheel)
		{
			m_records.m_wheel = wheel;
			UpdateVariantWheel();
			VariantUpdated();
		}
	}

	void UpdateVariantWindowColour()
	{
		if (m_records.m_window_colour != null)
		{
			// Need to enable window color logic for base red multiplier to have any effect
			m_variant.EnableWindowColors = true;
			m_variant.WindowBaseColors = m_records.m_window_colour.Colour().ColorProperties();
		}
		else
		{
			m_variant.EnableWindowColors = m_base_variant.EnableWindowColors;
			m_variant.WindowBaseColors = m_base_variant.WindowBaseColors;
		}
	}

	public void SetWindowColour(CarWindowColourRecord window_colour)
	{
		if (m_records.m_window_colour != window_colour)
		{
			m_records.m_window_colour = window_colour;
			UpdateVariantWindowColour();
			VariantUpdated();
		}
	}
	
	/// <summary>
	/// Looks up the saved car by m_saved_car_ID and stores the records' data form on it. If no
	/// saved car has that ID, nothing is written and no event is routed.
	/// </summary>
	public void SaveToProfile()
	{
		Save.CarSaveData save_data = HutchSaveManager<Save>.Current.GetCarByID(m_saved_car_ID);
		if (save_data != null)
		{
			save_data.Customisation = m_records.Data();
			EventRouter.Global.RouteEvent(GameEventCode.Car_CustomisationAppliedToProfile, this);
		}
	}
	
	/// <summary>
	/// Every change path ends here. Listeners receive this object and can read Variant() for the
	/// updated look.
	/// </summary>
	void VariantUpdated()
	{
		EventRouter.Global.RouteEvent(GameEventCode.Car_CustomisationVisualsChanged, this);
	}
}
