/*
 * Holds the game's paint presets as one ScriptableObject asset: lists of decal finishes, body
 * finishes, named groups of paint colours and plain colours. Each preset class implements
 * IComparable by walking its fields in declaration order and returning at the first one that
 * differs. The classes with Copy return a memberwise duplicate for editing. PaintColorProperties
 * also turns its inspector colours into linear shader vectors, adding the paint's specular colour
 * to the clear-coat reflectance only for metallic bodies, then energy-conserving the diffuse
 * colours against that reflectance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CarPaintLibrary : ScriptableObject
{
	/// <summary>
	/// Body material kinds; only METALLIC changes what GetShaderColourVectors does, by adding the
	/// paint specular colour to the reflectance.
	/// </summary>
	public enum eBodyMaterial
	{
		METALLIC,
		GLOSS,
		CARBON_FIBRE
	}

	/// <summary>
	/// Decal surface finish; CompareTo orders by Name, then Roughness, then Metalness.
	/// </summary>
	[System.Serializable]
	public class DecalMaterialProperties : System.IComparable
	{
		public string Name = "None";
		public float Roughness = 0.1f;
		public float Metalness;

		public DecalMaterialProperties(string name, float roughness, float metalness)
		{
			Name = name;
			Roughness = roughness;
			Metalness = metalness;
		}

		/// <summary>
		/// Each step compares the argument's field against this instance's, so a sort with this
		/// comparer runs in descending order; an object of another type, or null, yields -1.
		/// </summary>
		public int CompareTo(object o)
		{
			if (o is DecalMaterialProperties decal)
			{
				if (decal.Name != Name)
				{
					return decal.Name.CompareTo(Name);
				}
				if (decal.Roughness != Roughness)
				{
					return decal.Roughness.CompareTo(Roughness);
				}
				if (decal.Metalness != Metalness)
				{
					return decal.Metalness.CompareTo(Metalness);
				}
				return 0;
			}
			return -1;
		}
	}

	/// <summary>
	/// Body finish made of a name, a BodyMaterial and three roughness values; the Header only
	/// groups the roughness fields in the inspector.
	/// </summary>
	[System.Serializable]
	public class PaintMaterialProperties : System.IComparable
	{
		public string Name = "None";
		public eBodyMaterial BodyMaterial;

		[Header("Fresnel Dependent")]
		public float PaintRoughness = 0.94f;
		public float ClearCoatRoughness = 0.142f;
		public float ClearCoatReflectionRoughness = 0.04f;

		public PaintMaterialProperties(string name, eBodyMaterial body_material, float paint_roughness, float clearcoat_roughness, float clearcoat_reflection_roughness)
		{
			Name = name;
			BodyMaterial = body_material;
			PaintRoughness = paint_roughness;
			ClearCoatRoughness = clearcoat_roughness;
			ClearCoatReflectionRoughness = clearcoat_reflection_roughness;
		}

		/// <summary>
		/// With this constructor the fields keep the initializer defaults above.
		/// </summary>
		public PaintMaterialProperties() {}

		public int CompareTo(object o)
		{
			if (o is PaintMaterialProperties mat)
			{
				if (mat.Name !=  Name)
				{
					return mat.Name.CompareTo(Name);
				}
				if (mat.BodyMaterial != BodyMaterial)
				{
					// Differing enum values are ranked through their hash codes rather than
					// compared directly.
					return mat.BodyMaterial.GetHashCode().CompareTo(BodyMaterial.GetHashCode());
				}
				if (mat.PaintRoughness != PaintRoughness)
				{
					return mat.PaintRoughness.CompareTo(PaintRoughness);
				}
				if (mat.ClearCoatRoughness != ClearCoatRoughness)
				{
					return mat.ClearCoatRoughness.CompareTo(ClearCoatRoughness);
				}
				if (mat.ClearCoatReflectionRoughness != ClearCoatReflectionRoughness)
				{
					return mat.ClearCoatReflectionRoughness.CompareTo(ClearCoatReflectionRoughness);
				}
				return 0;
			}
			return -1;
		}

		/// <summary>
		/// Every field is a string, an enum or a float, so the shallow copy shares no mutable
		/// object with the original.
		/// </summary>
		public PaintMaterialProperties Copy()
		{
			return (PaintMaterialProperties)this.MemberwiseClone();
		}
	}

	/// <summary>
	/// Paint colour preset: diffuse and specular colours at normal (F0) and grazing (F90)
	/// incidence, each with a Fresnel power, plus flake noise and normal map scales and the
	/// clear-coat specular colour.
	/// </summary>
	[System.Serializable]
	public class PaintColorProperties : IComparable
	{
		// Inspector/Editor Properties
		public string Name = "None";

		[Header("Diffuse Properties")]
		//See "PBR in UE4.pdf" for more info about spec/freshel values
		public Color PaintDiffuseColorF0 = new Color(1.0f, 0.6f, 0.0f, 1.0f);
		public Color PaintDiffuseColorF90 = new Color(1.0f, 0f, 0f, 1.0f);
		public float PaintDiffuseFresnelPower = 0.25f;

		[Header("Specular Properties")]
		public Color PaintSpecColorF0 = new Color(0.75f, 0.45f, 0f, 1f);
		public Color PaintSpecColorF90 = new Color(0.75f, 0f, 0f, 1f);
		public float PaintSpecFresnelPower = 0.25f;

        [Header("Normal maps Properties")]
        public float FlakeNoiseScale = 10.0f;       
		public float NormalMapScale = 0.006f;

		[Header("Clear Coat Properties")]
		public Color ClearCoatSpecColor = new Color(0.1f, 0.1f, 0.1f, 1f);

		// Comparison etc
		public PaintColorProperties(string name,
			Color _PaintDiffuseColorF0, Color _PaintDiffuseColorF90, float _PaintDiffuseFresnelPower,
			Color _PaintSpecColorF0, Color _PaintSpecColorF90, float _PaintSpecFresnelPower,
			float _FlakeNoiseScale, float _NormalMapScale,
			Color _ClearCoatSpecColor)
		{
			this.Name = name;
			this.PaintDiffuseColorF0 = _PaintDiffuseColorF0;
			this.PaintDiffuseColorF90 = _PaintDiffuseColorF90;
			this.PaintDiffuseFresnelPower = _PaintDiffuseFresnelPower;
			this.PaintSpecColorF0 = _PaintSpecColorF0;
			this.PaintSpecColorF90 = _PaintSpecColorF90;
			this.PaintSpecFresnelPower = _PaintSpecFresnelPower;
			this.FlakeNoiseScale = _FlakeNoiseScale;
			this.NormalMapScale = _NormalMapScale;			
			this.ClearCoatSpecColor = _ClearCoatSpecColor;
		}

		public PaintColorProperties() {}

		public int CompareTo(object o)
		{
			if (o is PaintColorProperties paint)
			{
				if (paint.Name != Name)
				{
					return paint.Name.CompareTo(Name);
				}
				if (paint.PaintDiffuseColorF0 != PaintDiffuseColorF0)
				{
					// Colours that differ are ordered by their hash codes, which gives a
					// repeatable order but not a visual one; the same holds for the other Color
					// fields below.
					return paint.PaintDiffuseColorF0.GetHashCode().CompareTo(PaintDiffuseColorF0.GetHashCode());
				}
				if (paint.PaintDiffuseColorF90 != PaintDiffuseColorF90)
				{
					return paint.PaintDiffuseColorF90.GetHashCode().CompareTo(PaintDiffuseColorF90.GetHashCode());
				}
				if (paint.PaintDiffuseFresnelPower != PaintDiffuseFresnelPower)
				{
					return paint.PaintDiffuseFresnelPower.CompareTo(PaintDiffuseFresnelPower);
				}
				if (paint.PaintSpecColorF0 != PaintSpecColorF0)
				{
					return paint.PaintSpecColorF0.GetHashCode().CompareTo(PaintSpecColorF0.GetHashCode());
				}
				if (paint.PaintSpecColorF90 != PaintSpecColorF90)
				{
					return paint.PaintSpecColorF90.GetHashCode().CompareTo(PaintSpecColorF90.GetHashCode());
				}
				if (paint.PaintSpecFresnelPower != PaintSpecFresnelPower)
				{
					return paint.PaintSpecFresnelPower.CompareTo(PaintSpecFresnelPower);
				}
				if (paint.FlakeNoiseScale != FlakeNoiseScale)
				{
					return paint.FlakeNoiseScale.CompareTo(FlakeNoiseScale);
				}
				if (paint.NormalMapScale != NormalMapScale)
				{
					return paint.NormalMapScale.CompareTo(NormalMapScale);
				}
				if (paint.ClearCoatSpecColor != ClearCoatSpecColor)
				{
					return paint.ClearCoatSpecColor.GetHashCode().CompareTo(ClearCoatSpecColor.GetHashCode());
				}
				return 0;
			}
			return -1;
		}

		public PaintColorProperties Copy()
		{
			// Color is a struct, so the clone holds its own colour values and editing them leaves
			// the original preset untouched.
			return (PaintColorProperties)this.MemberwiseClone();
		}

		/// <summary>
		/// Linear-space colours ready for a shader, as built by GetShaderColourVectors.
		/// </summary>
		public class ShaderColourVectors
		{
			public Vector4 PaintDiffuseColorF0;
			public Vector4 PaintDiffuseColorF90;
			public Vector4 PaintSpecColorF0;
			public Vector4 PaintSpecColorF90;
			public Vector4 ClearCoatSpecColor;

			public ShaderColourVectors(Vector4 _PaintDiffuseColorF0, Vector4 _PaintDiffuseColorF90, Vector4 _PaintSpecColorF0, Vector4 _PaintSpecColorF90, Vector4 _ClearCoatSpecColor)
			{
				PaintDiffuseColorF0 = _PaintDiffuseColorF0;
				PaintDiffuseColorF90 = _PaintDiffuseColorF90;
				PaintSpecColorF0 = _PaintSpecColorF0;
				PaintSpecColorF90 = _PaintSpecColorF90;
				ClearCoatSpecColor = _ClearCoatSpecColor;
			}
		}

		public ShaderColourVectors GetShaderColourVectors(eBodyMaterial material_type)
		{
			// Every inspector colour goes through ShaderConsts.ToLinear first, so the sums and
			// energy conservation below work on linear values.
			Vector4 paint_diff_col0 = ShaderConsts.ToLinear(PaintDiffuseColorF0);
			Vector4 paint_diff_col90 = ShaderConsts.ToLinear(PaintDiffuseColorF90);
			Vector4 paint_spec_col0 = ShaderConsts.ToLinear(PaintSpecColorF0);
			Vector4 paint_spec_col90 = ShaderConsts.ToLinear(PaintSpecColorF90);
			Vector4 clearcoat_spec_col = ShaderConsts.ToLinear(ClearCoatSpecColor);

			// Reflectance always starts from the clear-coat specular colour; GLOSS and
			// CARBON_FIBRE keep only that.
			Vector4 reflectance_color0 = clearcoat_spec_col;
			Vector4 reflectance_color90 = clearcoat_spec_col;

			if (material_type == eBodyMaterial.METALLIC)
			{
                // Vector4 addition is per component, alpha included, so for METALLIC the F0
                // reflectance becomes linear clear coat plus linear paint spec F0, and likewise
                // for F90.
                reflectance_color0 += paint_spec_col0; // add metalic materials
                reflectance_color90 += paint_spec_col90;
			}

			// Conserve energy for the diffuse colours.
			paint_diff_col0 = ShaderConsts.EnergyConserve(paint_diff_col0, reflectance_color0);
			paint_diff_col90 = ShaderConsts.EnergyConserve(paint_diff_col90, reflectance_color90);
			
			// Only the diffuse vectors are changed by energy conservation; the specular and
			// clear-coat vectors go out as plain linear conversions.
			return new ShaderColourVectors(paint_diff_col0, paint_diff_col90, paint_spec_col0, paint_spec_col90, clearcoat_spec_col);
		}
	};

	/// <summary>
	/// Named list of paint colours; the constructor sets only the name and Colors starts empty.
	/// </summary>
	[System.Serializable]
	public class PaintColorPropertiesGroup
	{
		public string GroupName = string.Empty;
		public System.Collections.Generic.List<PaintColorProperties> Colors = new List<PaintColorProperties>();
		
		public PaintColorPropertiesGroup(string name)
		{
			this.GroupName = name;
		}
	}

	/// <summary>
	/// Plain colour preset with diffuse, specular and roughness; the parameterless constructor
	/// gives white diffuse, dark grey specular and roughness 0.1.
	/// </summary>
	[System.Serializable]
	public class ColorProperties : IComparable
	{
		public string Name;
		public Color DiffuseColor;
		public Color SpecColor;
		public float Roughness;

		public ColorProperties()
		{
			Name = "None";
			DiffuseColor = Color.white;
			SpecColor = new Color(0.2f, 0.2f, 0.2f, 1.0f);
			Roughness = 0.1f;
		}

		public ColorProperties(string name, Color diffuse, Color spec, float roughness)
		{
			Name = name;
			DiffuseColor = diffuse;
			SpecColor = spec;
			Roughness = roughness;
		}

		public int CompareTo(object o)
		{
			if (o is ColorProperties color)
			{
				if (color.Name != Name)
				{
					return color.Name.CompareTo(Name);
				}
				if (color.DiffuseColor != DiffuseColor)
				{
					return color.DiffuseColor.GetHashCode().CompareTo(DiffuseColor.GetHashCode());
				}
				if (color.SpecColor != SpecColor)
				{
					return color.SpecColor.GetHashCode().CompareTo(SpecColor.GetHashCode());
				}
				if (color.Roughness != Roughness)
				{
					return color.Roughness.CompareTo(Roughness);
				}
				return 0;
			}
			return -1;
		}

		public ColorProperties Copy()
		{
			return (ColorProperties)this.MemberwiseClone();
		}
	}

	/// <summary>
	/// These lists have no initializer, so code reading them relies on the asset's serialized data.
	/// </summary>
	public List<DecalMaterialProperties> DecalFinishes;
	public List<PaintMaterialProperties> Finishes;
	public List<PaintColorPropertiesGroup> ColorGroups;
	public List<ColorProperties> Colors;
}
