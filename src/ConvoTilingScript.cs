/*
 * Scrolls a belt texture horizontally. While active, each physics step adds fixedDeltaTime times
 * stepSize to the x offset and keeps the original y offset. The texture repeats once per
 * tilingDivisor world units along x. Flip reverses the apparent direction by turning the object
 * 180 degrees or by negating the step.
 */
using UnityEngine;

public class ConvoTilingScript : MonoBehaviour {
	float i;
	public bool flipTheWholeObject;
	float stepSize = 1;
	float yOffset;	
	bool isActive = true;
	float tilingDivisor = 2;
	// Use this for initialization
	void Awake () {
	
	}

	void Start()
	{
		// Reapplies the current divisor so the tiling matches the world scale at start.
		SetTilingDivisor (tilingDivisor);
	}

	// Update is called once per frame
	void Update () {
	
	}

	void FixedUpdate()
	{
		if (isActive) {
			i += Time.fixedDeltaTime*stepSize;
			GetComponent<Renderer>().material.mainTextureOffset = new Vector2 (i, yOffset);		
		}
	}

	public void Flip()
	{
		if (flipTheWholeObject) {
			// Adds 180 to z, wrapping at 360, and keeps x and y.
			transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, (transform.rotation.eulerAngles.z+180)%360);
		} else 
		{
			stepSize = -stepSize;
		}
	}

	public void Halt()
	{
		isActive = false;	
	}

	public void Run()
	{
		isActive = true;
	}

	public void SetStepsize(float newSize)
	{
		stepSize = newSize;
	}

	public void SetTilingDivisor(float newDivisor)
	{
		tilingDivisor = newDivisor;
		// Repeat count is world width over the divisor: a belt 6 units wide with divisor 2 shows
		// the texture 3 times.
		float xScale = transform.lossyScale.x;
		Material mat = GetComponent<Renderer>().material;
		mat.SetTextureScale ("_MainTex", new Vector2 ((xScale/tilingDivisor), 1));
		GetComponent<Renderer>().material = mat;
		Vector2 currentOffset = GetComponent<Renderer>().material.mainTextureOffset;
		// Saves the y offset so FixedUpdate can keep it while rewriting x.
		yOffset = currentOffset.y;
	}

}
