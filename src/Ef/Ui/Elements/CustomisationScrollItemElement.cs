/*
 * Shows one customisation option in a scrolling grid. It draws one of three previews: a loaded
 * thumbnail, a paint swatch with a finish overlay, or a clear icon. It also shows one of four
 * labels: owned, factory, clear or price. ItemInstantiated runs once first to hook the toggle and
 * share the group's selection state. Activate then refills the element from a record each time the
 * element is reused, and Deactivate hides it. Turning the toggle on reports the row and record
 * index through the record's callback, while SelectionChanged sets the toggle from the group's
 * selected key.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plain record handed to Activate. m_key identifies the option in the selection group, and a
/// non-empty m_thumbnail takes priority over both the colour swatch and the clear icon when
/// drawing.
/// </summary>
public class CustomisationScrollItemElementData
{
	public delegate bool ItemActionCallback(int row_index, int record_index);
	public CustomisationScrollItemElementData(string model_name, Color colour, PaintCategory colour_preview_category, bool owned, int cost, ItemActionCallback select_action, string thumbnail, int record_index, int row_index, bool factory_option, bool clear_option, string key)
	{
		m_model_name = model_name;
		m_colour = colour;
		m_colour_preview_category = colour_preview_category;
		m_owned = owned;
		m_cost = cost;
		m_select_action = select_action;
		m_thumbnail = thumbnail;
		m_record_index = record_index;
		m_row_index = row_index;
		m_factory_option = factory_option;
		m_clear_option = clear_option;
		m_key = key;
	}

	public string m_model_name;
	public Color m_colour;
	public PaintCategory m_colour_preview_category;
	public bool m_owned;
	public int m_cost;
	public ItemActionCallback m_select_action;
	public string m_thumbnail;
	public int m_record_index;
	public int m_row_index;
	public bool m_factory_option;
	public bool m_clear_option;
	public string m_key;
};

public class CustomisationScrollItemElement : MonoBehaviour
{
	[SerializeField] private HutchImage m_colour_preview;
	[SerializeField] private HutchImage m_image_preview;
	[SerializeField] private HutchImage m_clear_image_preview;
	[SerializeField] private HutchText m_ownership_text;
	[SerializeField] private HutchText m_factory_text;
	[SerializeField] private HutchText m_cost_text;
	[SerializeField] private HutchText m_clear_text;

	[SerializeField] private HutchImage m_matt_overlay_image;
	[SerializeField] private HutchImage m_metallic_overlay_image;
	[SerializeField] private HutchImage m_pearlescent_overlay_image;
	[SerializeField] private HutchImage m_special_overlay_image;

	[SerializeField] private HutchToggle m_toggle;

	[SerializeField] private HutchImage m_cash_image;

	/// <summary>
	/// These are copied from the record on each Activate, so toggle events report the option now
	/// shown rather than one shown earlier in a reused element.
	/// </summary>
	private CustomisationScrollItemElementData.ItemActionCallback m_select_action_callback;
	private int m_record_index;
	private int m_row_index;
	private string m_key;

	private CustomisationScrollRect.ScrollRectToggleGroup m_toggle_group;

	/// <summary>
	/// Path of the newest thumbnail request. A finishing load applies its sprite only while this
	/// still equals its own path, and setting it to empty stops a load in flight from applying its
	/// sprite.
	/// </summary>
	private string m_pending_thumbnail_load = string.Empty;

	public void ItemInstantiated(CustomisationScrollRect.ScrollRectToggleGroup toggle_group)
	{
		m_toggle.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(Toggled));
		m_toggle_group = toggle_group;
	}

	public void Activate(CustomisationScrollItemElementData data)
	{
		m_select_action_callback = data.m_select_action;
		m_record_index = data.m_record_index;
		m_row_index = data.m_row_index;
		m_key = data.m_key;

		// The object is activated before SetupElements so that activeInHierarchy can be true and
		// the thumbnail coroutine can start.
		gameObject.SetActive(true);

		SetupElements(data);
	}

	public void Deactivate()
	{
		gameObject.SetActive(false);
	}

	public void Toggled(bool is_on)
	{
		// Only a switch to on triggers the callback; switching off is ignored, and the callback's
		// bool result is not used.
		if(is_on && m_select_action_callback != null)
		{
			m_select_action_callback(m_row_index, m_record_index);
		}
	}

	public void SelectionChanged()
	{
		// The toggle is on exactly when this element's key equals the single key stored in the
		// group.
		m_toggle.isOn = m_toggle_group.IsSelected(m_key);
	}

	private void SetupElements(CustomisationScrollItemElementData data)
	{
		if(data != null)
		{
			// Alpha is written back into the record's colour, so the swatch is drawn fully opaque
			// whatever alpha the record carried.
			data.m_colour.a = 1.0f;

			bool paint = false;

			if(data.m_thumbnail != null && data.m_thumbnail.Length > 0)
			{
				m_image_preview.enabled = true;
				m_colour_preview.enabled = false;
				m_clear_image_preview.enabled = false;

				// Unity cannot start a coroutine on an inactive object, so the load is requested
				// only when the element is active in the hierarchy.
				if (gameObject.activeInHierarchy)
				{
					// The resource path is the model name and thumbnail joined by a slash; for
					// example, model "car1" and thumbnail "wheel" give "car1/wheel".
					StartCoroutine(LoadThumbnail(StringExtensions.Args("{0}/{1}", data.m_model_name, data.m_thumbnail)));
				}
			}
			else
			{
				if(!data.m_clear_option)
				{
					paint = true;

					m_image_preview.enabled = false;
					m_colour_preview.enabled = true;
					m_clear_image_preview.enabled = false;

					m_colour_preview.color = data.m_colour;

					// Stops a thumbnail load still running for a previous record from replacing
					// the image after the element has switched to a swatch.
					m_pending_thumbnail_load = string.Empty;
				}
				else
				{
					m_image_preview.enabled = false;
					m_colour_preview.enabled = false;
					m_clear_image_preview.enabled = true;
				}
			}

			// At most one overlay is shown: the one matching the paint category, and only when a
			// colour swatch is drawn. Unassigned overlay slots are skipped.
			if(m_matt_overlay_image != null)
			{
				m_matt_overlay_image.enabled = paint && data.m_colour_preview_category == PaintCategory.Matt;
			}

			if(m_metallic_overlay_image != null)
			{
				m_metallic_overlay_image.enabled = paint && data.m_colour_preview_category == PaintCategory.Metallic;
			}

			if(m_pearlescent_overlay_image != null)
			{
				m_pearlescent_overlay_image.enabled = paint && data.m_colour_preview_category == PaintCategory.Pearlescent;
			}

			if(m_special_overlay_image != null)
			{
				m_special_overlay_image.enabled = paint && data.m_colour_preview_category == PaintCategory.Special;
			}

			// Factory takes precedence over owned, and either one hides the price and clear
			// labels.
			if(data.m_owned || data.m_factory_option)
			{
				m_cash_image.enabled = false;
				m_cost_text.enabled = false;
				m_clear_text.enabled = false;

				if(data.m_factory_option)
				{
					m_factory_text.enabled = true;
					m_ownership_text.enabled = false;
				}
				else
				{
					m_factory_text.enabled = false;
					m_ownership_text.enabled = true;
				}
			}
			else
			{
				// Unowned options show either the clear label alone, or the cash icon with the
				// cost.
				if (data.m_clear_option)
				{
					m_cash_image.enabled = false;
					m_factory_text.enabled = false;
					m_ownership_text.enabled = false;
					m_clear_text.enabled = true;
					m_cost_text.enabled = false;
				}
				else
				{
					m_cash_image.enabled = true;
					m_factory_text.enabled = false;
					m_ownership_text.enabled = false;
					m_clear_text.enabled = false;
					m_cost_text.enabled = true;

					m_cost_text.text = data.m_cost.ToString();
				}
			}
		}
	}

	private IEnumerator<YieldInstruction> LoadThumbnail(string thumbnail_path)
	{
		m_pending_thumbnail_load = thumbnail_path;

		ResourceRequest request = Resources.LoadAsync<Sprite>(m_pending_thumbnail_load);
		yield return request;

		// If a reused element requested "m/a" and then "m/b", the earlier "m/a" load finds "m/b"
		// stored here and drops its result. A missing asset, or one that is not a Sprite, is
		// assigned as null.
		if(m_pending_thumbnail_load == thumbnail_path)
		{
			m_image_preview.sprite = request.asset as Sprite;
			m_pending_thumbnail_load = string.Empty;
		}
	}
}
