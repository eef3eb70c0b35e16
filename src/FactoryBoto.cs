using UnityEngine;

public class FactoryBoto  {

	private string  name = "Nothing";
	private string  tx = "nothing"; // tipus de boto, per buscar button al spritemap
	public FactoryBoto(string _name, string _tx){name=_name; tx=_tx;}

	/// <summary>
	/// Draw has an empty body, so drawing this button renders nothing.
	/// </summary>
	public void Draw(Rect r)
	{
		
	}

}
