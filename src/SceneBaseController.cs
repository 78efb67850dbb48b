/*
 * Base for scene controllers; its Awake calls GameManager.ResetUpLanguage, so subclasses call
 * base.Awake first.
 */
using UnityEngine;
using SmartLocalization;

public class SceneBaseController : MonoBehaviour {
	public virtual void Awake() {
		GameManager.ResetUpLanguage();
	}
	public virtual void Start() {
	}

}
