/*
 * On Start, moves this object's Renderer onto a configurable sorting layer at a fixed order of 5.
 */
using UnityEngine;

public class SortingLayerSetter : MonoBehaviour
{
	[SerializeField] private string _sortingLayerName = "MapFront";

	void Start()
	{
		var r = this.GetComponent<Renderer>();
		
		r.sortingLayerName = _sortingLayerName;
		r.sortingOrder = 5;
	}
}
