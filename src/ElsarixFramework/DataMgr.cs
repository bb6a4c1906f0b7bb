using UnityEngine;

namespace ElsarixFramework
{
	/// <summary>
	/// The UI's sprites by name. The art is not shipped: each is a blank placeholder of that name.
	/// </summary>
	public class DataMgr : MonoSingleton<DataMgr>
	{
		public Sprite GetSprite(string name)
		{
			return Resources.Load<Sprite>("Sprite/" + name);
		}
	}
}
