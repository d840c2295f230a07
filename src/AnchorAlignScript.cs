/*
 * Pins the connected anchor of any 2D slider or hinge joint on this object to the object's current
 * world x and y, so the joint holds it where it was placed. Start does this once, and the public
 * Align repeats the same steps after the object has moved. Each joint is changed only when it is
 * present and its flag is set.
 */
using UnityEngine;

public class AnchorAlignScript : MonoBehaviour {

	public bool alignHinge = true;
	public bool alignSlider = true;

	void Start () {
		
		SliderJoint2D slider = this.GetComponent<SliderJoint2D>();
		HingeJoint2D hinge = this.GetComponent<HingeJoint2D>();

		if (slider != null && alignSlider){
			
			slider.connectedAnchor = new Vector2(this.transform.position.x, this.transform.position.y);
		}

		if (hinge != null && alignHinge){
			
			hinge.connectedAnchor = new Vector2(this.transform.position.x, this.transform.position.y);
		}

	
	}
	
	public void Align() {
	
		SliderJoint2D slider = this.GetComponent<SliderJoint2D>();
		HingeJoint2D hinge = this.GetComponent<HingeJoint2D>();
		
		if (slider != null && alignSlider){
			
			slider.connectedAnchor = new Vector2(this.transform.position.x, this.transform.position.y);
		}
		
		if (hinge != null && alignHinge){
			
			hinge.connectedAnchor = new Vector2(this.transform.position.x, this.transform.position.y);
		}
		
	}
}
