/*
 * Serializable per-car definition holding catalogue fields (names, costs, tier and stats), its
 * variants, a start-data override and boost settings. The nested CarStartData describes the race
 * start: a perfect rev window, a good band of fixed width on either side of it, torque boosts for
 * each outcome, and rev-indexed curves that AccelerationCurveValue reads.
 * LocalisedGripDriftBalance turns Grippyness into one of five localised labels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

[Serializable]
public class CarData
{
	[Serializable]
	public class CarStartData
	{
		public float m_min_revs; 
		public float m_max_revs; 
		public AnimationCurve m_acceleration_curve;
		public AnimationCurve m_deceleration_curve;
		public float m_perfect_start_revs_start; 
		public float m_perfect_start_revs_end; 
		public float m_good_start_zone_size; 
		public float m_bad_start_torque_boost_percent; 
		public float m_bad_start_torque_boost_duration; 
		public float m_good_start_torque_boost_percent; 
		public float m_good_start_torque_boost_duration; 
		public float m_perfect_start_torque_boost_percent; 
		public float m_perfect_start_torque_boost_duration; 

		/// <summary>
		/// Both ends are inclusive, e.g. with perfect revs 5000 to 6000, any value from 5000
		/// through 6000 counts.
		/// </summary>
		public bool InPerfectRange( float revs )
		{
			return( revs >= PerfectStartZoneLow() && 
					revs <= PerfectStartZoneHigh() );
		}

		/// <summary>
		/// Excludes the perfect window; with perfect 5000 to 6000 and zone size 500, the good bands
		/// are 4500 up to but not including 5000, and above 6000 through 6500.
		/// </summary>
		public bool InGoodRange( float revs )
		{
			return( (revs <  PerfectStartZoneLow() && revs >= GoodStartZoneLow()) ||
					(revs >  PerfectStartZoneHigh() && revs <= GoodStartZoneHigh()) );
		}

		public float PerfectStartZoneLow()
		{
			return( m_perfect_start_revs_start );
		}

		public float PerfectStartZoneHigh()
		{
			return( m_perfect_start_revs_end );
		}

		public float GoodStartZoneLow()
		{
			return( m_perfect_start_revs_start - m_good_start_zone_size );
		}

		public float GoodStartZoneHigh()
		{
			return( m_perfect_start_revs_end + m_good_start_zone_size );
		}

		/// <summary>
		/// Reads the acceleration or deceleration curve at revs, and returns the deceleration value
		/// with its sign flipped.
		/// </summary>
		public float AccelerationCurveValue( float revs, bool accelerating )
		{

			AnimationCurve curve = accelerating ? m_acceleration_curve : m_deceleration_curve;

			// A missing curve, or one with fewer than two keys, yields the fixed value 1000 in
			// both directions, without negation.
			if( curve == null || curve.length < 2 )
			{
				return 1000;
			}


			// AnimationCurve keeps its keys sorted by time, so the first and last keys bound the
			// curve's rev range.
			Keyframe A = curve[ 0 ];
			Keyframe B = curve[ curve.length-1 ];

			// Revs outside the keys are held at the end value, e.g. keys at 1000 and 8000 with
			// revs 9000 are evaluated at 8000.
			float real_revs = Mathf.Clamp( revs, A.time, B.time );
			float result = curve.Evaluate( real_revs );

			return accelerating ? result : -result;

		}
	};

	public GUID 			Guid = new GUID(string.Empty);
	public string			DisplayName;
	public string			ModelName;
	public Manufacturer		Manufacturer;
	public bool				EnabledInGame;
	public bool				AvailableInStore;
	public int				SortingOrder;
	public int				BasePP;
	public int				Stars;
	public int				Tier;
	public int				Cost;
	public int				GoldCost;
	public int				SaleCost;
	public float			Grippyness;
	public float			Acceleration;
	public float			TopSpeed;
	public float			Grip;
	public float			Weight;
	public float			Boost;

	public List<CarVariant> Variants = new List<CarVariant>();

	// Use this variable to override default start data by car
	public CarStartData		m_car_start_data;

	public CarController.BoostSettings		m_boost_settings;

	/// <summary>
	/// Upper bounds are inclusive and checked in ascending order, so 0.2 gives very drifty, 0.5
	/// gives balanced and anything above 0.8 gives very grippy.
	/// </summary>
	public string LocalisedGripDriftBalance()
	{
		if ( Grippyness <= 0.2f )
		{
			var key = LocalisationKeys.CAR_STAT_GRIP_DRIFT_VERY_DRIFTY;
            // The enum key's name is the string looked up for localisation.
            return HutchCore.LocaliseFormat(key.ToString());
		}
		if ( Grippyness <= 0.4f )
		{
			var key = LocalisationKeys.CAR_STAT_GRIP_DRIFT_DRIFTY;
            return HutchCore.LocaliseFormat(key.ToString());
		}
		if ( Grippyness <= 0.6f )
		{
			var key = LocalisationKeys.CAR_STAT_GRIP_DRIFT_BALANCED;
            return HutchCore.LocaliseFormat(key.ToString());
        }
		if ( Grippyness <= 0.8f )
        {
			var key = LocalisationKeys.CAR_STAT_GRIP_DRIFT_GRIPY;
            return HutchCore.LocaliseFormat(key.ToString());
        }
		var grip_key_max = LocalisationKeys.CAR_STAT_GRIP_DRIFT_VERY_GRIPY;
        return HutchCore.LocaliseFormat(grip_key_max.ToString());
    }
}
