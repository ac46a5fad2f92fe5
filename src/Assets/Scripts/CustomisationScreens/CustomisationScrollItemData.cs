/*
 * Holds one scroller row: each constructor sets either the element list or the separator data, and
 * the other field stays null.
 */
using System.Collections.Generic;

public class CustomisationScrollItemData
{
    public List<CustomisationScrollItemElementData> m_element_data;
    public CustomisationScrollItemSeparatorData m_separator_data;

    public CustomisationScrollItemData(List<CustomisationScrollItemElementData> element_data)
    {
        m_element_data = element_data;
    }

    public CustomisationScrollItemData(CustomisationScrollItemSeparatorData separator_data)
    {
        m_separator_data = separator_data;
    }
}
