using System;


[Serializable]
public class CarDecals : ScriptableObjectBase< CarDecalsData >
{
	private void OnEnable()
	{
		if(dataArray == null)
		{
			dataArray = new CarDecalsData[0];
		}
	}
}
