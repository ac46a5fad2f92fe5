/*
 * Holds one car's chosen customisation as resolved database records, plus two ride heights and a
 * no-decal flag. The constructor turns a key-based CarCustomisationData into records by looking up
 * each key in its table. Data() turns the records back into keys. HasChangesApplied reports
 * whether anything differs from the blank state, and value equality compares every field so two
 * selections can be checked for sameness.
 */
using UnityEngine;


public class CarCustomisationRecords : System.IEquatable<CarCustomisationRecords>
{
	public CarCaliperColourRecord m_caliper_colour;
	public CarDecalColourRecord   m_decal_colour;
	public CarDecalRecord         m_decal;
	public CarPaintRecord         m_body_paint;
	public CarPaintRecord         m_hood_paint;
	public CarPaintRecord         m_roof_paint;
	/// <summary>
	/// Ride heights start at the no-ride-height sentinel, which HasChangesApplied treats as
	/// unchanged.
	/// </summary>
	public float                  m_front_ride_height = CarCustomisationData.s_no_ride_height;
	public float                  m_rear_ride_height  = CarCustomisationData.s_no_ride_height;
	public CarTyreRecord					m_tyre;
	public CarWheelColourRecord   m_wheel_colour;
	public CarWheelRecord         m_wheel;
	public CarWindowColourRecord  m_window_colour;
	public bool                   m_no_decal;
	

	/// <summary>
	/// Body, hood and roof paint all resolve through the same paints table; ride heights and the
	/// no-decal flag are copied as they are rather than looked up.
	/// </summary>
	public CarCustomisationRecords(CarCustomisationData data, CarCustomisationDatabase database)
	{
		m_caliper_colour = database.CarCaliperColoursTable().GetRecord(data.m_caliper_colour);
		m_decal_colour   = database.CarDecalColoursTable().GetRecord(data.m_decal_colour);
		m_decal          = database.CarDecalsTable().GetRecord(data.m_decal);
		m_body_paint     = database.CarPaintsTable().GetRecord(data.m_body_paint);
		m_hood_paint     = database.CarPaintsTable().GetRecord(data.m_hood_paint);
		m_roof_paint     = database.CarPaintsTable().GetRecord(data.m_roof_paint);
		m_front_ride_height = data.m_front_ride_height;
		m_rear_ride_height  = data.m_rear_ride_height;
		m_tyre           = database.CarTyresTable().GetRecord(data.m_tyre);
		m_wheel_colour   = database.CarWheelColoursTable().GetRecord(data.m_wheel_colour);
		m_wheel          = database.CarWheelsTable().GetRecord(data.m_wheel);
		m_window_colour  = database.CarWindowColoursTable().GetRecord(data.m_window_colour);
		m_no_decal       = data.m_no_decal;
	}


	/// <summary>
	/// Leaves every record null and both ride heights at the sentinel, so HasChangesApplied returns
	/// false for a fresh instance.
	/// </summary>
	public CarCustomisationRecords()
	{
	}


	/// <summary>
	/// MemberwiseClone is shallow: the copy refers to the same record objects, so only the fields
	/// themselves can be reassigned independently.
	/// </summary>
	public CarCustomisationRecords Clone()
	{
		return MemberwiseClone() as CarCustomisationRecords;
	}


	/// <summary>
	/// A null record becomes string.Empty, so an unset slot is written out as an empty key.
	/// </summary>
	public CarCustomisationData Data()
	{
		CarCustomisationData data = new CarCustomisationData();
		data.m_caliper_colour = (m_caliper_colour != null) ? m_caliper_colour.Key() : string.Empty;
		data.m_decal_colour   = (m_decal_colour   != null) ? m_decal_colour.Key()   : string.Empty;
		data.m_decal          = (m_decal          != null) ? m_decal.Key()          : string.Empty;
		data.m_body_paint     = (m_body_paint     != null) ? m_body_paint.Key()     : string.Empty;
		data.m_hood_paint     = (m_hood_paint     != null) ? m_hood_paint.Key()     : string.Empty;
		data.m_roof_paint     = (m_roof_paint     != null) ? m_roof_paint.Key()     : string.Empty;
		data.m_front_ride_height = m_front_ride_height;
		data.m_rear_ride_height  = m_rear_ride_height;
		data.m_tyre           = (m_tyre           != null) ? m_tyre.Key()           : string.Empty;
		data.m_wheel_colour   = (m_wheel_colour   != null) ? m_wheel_colour.Key()   : string.Empty;
		data.m_wheel          = (m_wheel          != null) ? m_wheel.Key()          : string.Empty;
		data.m_window_colour  = (m_window_colour  != null) ? m_window_colour.Key()  : string.Empty;
		data.m_no_decal       = m_no_decal;
		return data;
	}


	/// <summary>
	/// True as soon as one record is set, either ride height differs from the sentinel, or the
	/// decal is explicitly removed; a default-constructed instance gives false.
	/// </summary>
	public bool HasChangesApplied()
	{
		return m_caliper_colour != null ||
		       m_decal_colour != null ||
		       m_decal != null ||
		       m_body_paint != null ||
		       m_hood_paint != null ||
		       m_roof_paint != null ||
		       m_front_ride_height != CarCustomisationData.s_no_ride_height ||
			   m_rear_ride_height != CarCustomisationData.s_no_ride_height ||
		       m_tyre != null ||
		       m_wheel_colour != null ||
		       m_wheel != null ||
		       m_window_colour != null ||
		       m_no_decal == true;
	}


	/// <summary>
	/// rhs == null goes through the overloaded operator below. For a null rhs it matches by
	/// reference and returns true, so this method returns false. Records are compared with ==, and
	/// ride heights with exact float equality.
	/// </summary>
	public bool Equals(CarCustomisationRecords rhs)
	{
		if (rhs == null)
		{
			return false;
		}

		return
		    m_caliper_colour == rhs.m_caliper_colour &&
		    m_decal_colour == rhs.m_decal_colour &&
		    m_decal == rhs.m_decal &&
		    m_body_paint == rhs.m_body_paint &&
		    m_hood_paint == rhs.m_hood_paint &&
		    m_roof_paint == rhs.m_roof_paint &&
		    m_tyre == rhs.m_tyre &&
		    m_wheel_colour == rhs.m_wheel_colour &&
		    m_wheel == rhs.m_wheel &&
		    m_window_colour == rhs.m_window_colour &&
		    m_no_decal == rhs.m_no_decal &&
		    m_front_ride_height == rhs.m_front_ride_height &&
		    m_rear_ride_height == rhs.m_rear_ride_height;
	}


	public override bool Equals(object rhs)
	{
		if (rhs == null)
		{
			return false;
		}

		CarCustomisationRecords other = rhs as CarCustomisationRecords;

		return other != null && Equals(other);
	}


	/// <summary>
	/// Combines with XOR the hashes of the same fields Equals compares, using 0 for a null record.
	/// </summary>
	public override int GetHashCode()
	{
		return ((m_caliper_colour != null) ? m_caliper_colour.GetHashCode() : 0) ^
		       ((m_decal_colour   != null) ? m_decal_colour.GetHashCode()   : 0) ^
		       ((m_decal          != null) ? m_decal.GetHashCode()          : 0) ^
		       ((m_body_paint     != null) ? m_body_paint.GetHashCode()     : 0) ^
		       ((m_hood_paint     != null) ? m_hood_paint.GetHashCode()     : 0) ^
		       ((m_roof_paint     != null) ? m_roof_paint.GetHashCode()     : 0) ^
		       ((m_tyre           != null) ? m_tyre.GetHashCode()           : 0) ^
		       ((m_wheel_colour   != null) ? m_wheel_colour.GetHashCode()   : 0) ^
		       ((m_wheel          != null) ? m_wheel.GetHashCode()          : 0) ^
		       ((m_window_colour  != null) ? m_window_colour.GetHashCode()  : 0) ^
		       m_no_decal.GetHashCode() ^
		       m_front_ride_height.GetHashCode() ^
		       m_rear_ride_height.GetHashCode();
	}


	/// <summary>
	/// The same reference, including both null, gives true. A null lhs against a non-null rhs gives
	/// false, so null == x never calls Equals. Otherwise Equals handles a null rhs.
	/// </summary>
	public static bool operator ==(CarCustomisationRecords lhs, CarCustomisationRecords rhs)
	{
		if (object.ReferenceEquals(lhs, rhs))
		{
			return true;
		}
		if (object.ReferenceEquals(lhs, null))
		{
			return false;
		}

		return lhs.Equals(rhs);
	}


	public static bool operator !=(CarCustomisationRecords lhs, CarCustomisationRecords rhs)
	{
		return !(lhs == rhs);
	}
}
