/*
 * Base for sheet records; each record supplies the string Key that QuickSheetTable indexes it by.
 */
using System;

[Serializable]
public abstract class QuickSheetRecord<Record> where Record : QuickSheetRecord<Record>
{
	public abstract string Key();
}
