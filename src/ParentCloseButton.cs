/*
 * Button handler that destroys the button's parent object, closing that panel.
 */
using UnityEngine;

public class ParentCloseButton : MonoBehaviour {

	public void dismissParent(){
		Destroy(transform.parent.gameObject);
	}
}
