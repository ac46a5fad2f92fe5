using System;


[Serializable]
public class CarDecalColours : ScriptableObjectBase< CarDecalColoursData >
{
	private void OnEnable()
	{
		if(dataArray == null)
		{
			dataArray = new CarDecalColoursData[0];
		}
	}
}
