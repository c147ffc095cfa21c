using UnityEngine;
 
public class MouseOverText : MonoBehaviour
{
	public string objectTag;
	private Canvas canvas;
	// Use this for initialization
	void Start()
	{
		// Needs a Canvas on this object or a child; the label stays hidden until the pointer is
		// over the collider.
		canvas = gameObject.GetComponentInChildren<Canvas>();
		canvas.enabled = false;
	}
	// Update is called once per frame
	void Update()
	{
		
	}

	/// <summary>
	/// Needs a Collider on this object; with DisableLevel turning the collider off, the hover label
	/// no longer shows.
	/// </summary>
	void OnMouseOver()
	{
		canvas.enabled = true;
	 }

	void OnMouseExit()
	{	
		canvas.enabled = false;
	}
}
