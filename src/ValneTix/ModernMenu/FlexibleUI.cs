/*
 * Calls the overridable OnSkinUI hook on Awake and on every Update, in edit mode as well, so
 * subclasses can restyle themselves from themeController.
 */
using UnityEngine;

namespace ValneTix.ModernMenu{
	[System.Serializable]
	[ExecuteInEditMode()]
	public class FlexibleUI : MonoBehaviour {

		public FlexibleUIData themeController;

		virtual protected void OnSkinUI() { 
			}

		public virtual void Awake() {
            OnSkinUI();
        }
		public virtual void Update() {
			OnSkinUI();
		}
	}
}
