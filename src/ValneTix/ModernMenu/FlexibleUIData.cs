using UnityEngine;

namespace ValneTix.ModernMenu{
	/// <summary>
	/// Theme asset that FlexibleUI skins itself from.
	/// </summary>
	public class FlexibleUIData : ScriptableObject {
	}
}
