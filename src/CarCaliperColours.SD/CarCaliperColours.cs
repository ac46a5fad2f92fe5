using System;


[Serializable]
public class CarCaliperColours : ScriptableObjectBase< CarCaliperColoursData >
{
	private void OnEnable()
	{
		if(dataArray == null)
		{
			dataArray = new CarCaliperColoursData[0];
		}
	}
}
