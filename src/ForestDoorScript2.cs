using UnityEngine;
using System.Collections;

/// <summary>
/// Door that opens or closes once triggerCount reaches triggerLimit, and reverses when it drops
/// below again. A door with openAtStart set runs the same steps in reverse.
/// </summary>
public class ForestDoorScript2 : MonoBehaviour {
	protected float standardDistanceBetweenHeadandBush = 4.95f;

	// These overwrite the magnitude and direction of the opening and closing movement
	public float overrideLimitLength;
	protected bool openAtStart; 
	protected bool isClosed = true;
	protected int triggerCount;
	/// <summary>
	/// Both speeds are motor speeds on the slider joints. The head motor uses closingSpeed negated,
	/// so it drives toward the lower limit.
	/// </summary>
	public float openingSpeed = 100f, closingSpeed = 200; 
	/// <summary>
	/// Activate() must be called this many times before the door moves. Each Deactivate() undoes
	/// one call.
	/// </summary>
	public int triggerLimit = 1;
		
	// Internal scripting variables
	protected GameObject tailObject, headObject, bushObject, bushSpriteObject;
	protected SliderJoint2D tailSlider, headSlider;
	protected VanishingScript vanisher;
	protected float headToBushDistance;
	public GameObject[] leafs;
	protected bool isCheckingClosing, isCheckingOpening;

	protected ParticleSystem leafPsys;
	protected ParticleSystem magisPsys;
	
	protected GameObject glowObject;
	
	// Sound
	public AudioClip movementSound; 
	public AudioClip closingSound;
	public AudioClip openingSound;
	
	protected bool isActivated;
	
	protected float aud1StartingVolume; // The starting value of the audiosource.volume before the movement audio fades away
	protected AudioSource aud1;
	protected AudioSource aud2;
	
	protected SpriteRenderer onBushSpriteRenderer; // The sprite that stays present along the whole level
	protected SpriteRenderer offBushSpriteRenderer; // The sprite that opens and dissapears upon gate triggering 

	private Animation glowAnimation;
	private Animation bushAnimation;

	/// <summary>
	/// The child lookups below expect the exact hierarchy names "Door/Tail", "Door/Head", "Bush",
	/// "Effects" and "Vanisher". Any missing child throws on start.
	/// </summary>
	protected void Start () {
		// Getting all the main objects
		tailObject = transform.Find("Door").Find("Tail").gameObject;
		headObject = transform.Find("Door").Find("Head").gameObject;
		bushObject = transform.Find("Bush").gameObject;		
		bushSpriteObject = bushObject.transform.Find("OffBushSprite").gameObject;
		bushAnimation = bushSpriteObject.GetComponent<Animation>();		
		
		onBushSpriteRenderer = bushSpriteObject.GetComponent<SpriteRenderer>();
		offBushSpriteRenderer = bushSpriteObject.transform.Find("OnBush").GetComponent<SpriteRenderer>();
		
		GameObject tempEffectsContainer = transform.Find("Effects").gameObject;
		
		leafPsys = tempEffectsContainer.transform.Find("LeafParticles").GetComponent<ParticleSystem> ();
		magisPsys = tempEffectsContainer.transform.Find("MagicParticles").GetComponent<ParticleSystem> ();
		
		glowObject = tempEffectsContainer.transform.Find("Glow").gameObject;
		glowAnimation = glowObject.GetComponent<Animation>();
	
		vanisher = transform.Find("Vanisher").GetComponent<VanishingScript>();
			
		// Sets the most important scripting variables here:
		// SliderJoints are the joints that the door segments attach to via a distancejoint
		tailSlider = tailObject.GetComponent<SliderJoint2D>();
		headSlider = headObject.GetComponent<SliderJoint2D>();
		
		// One source for the movement sound, one for the opening and closing sounds
		AudioSource[] audiosources = GetComponents<AudioSource>();			
		// Needs at least two AudioSources on this object, otherwise indexing throws.
		aud1 = audiosources[0];
		aud2 = audiosources[1];
		
		// Both sources play as 2D sounds
		aud1.spatialBlend = 0;
		aud2.spatialBlend = 0;
		
		// Saved so PlayMovementSound can restore the volume after FadeSound has lowered it.
		aud1StartingVolume = aud1.volume;
		
		// This part of code will set limits and speed for the howfully moving tail that will be controlled by the switch	
		JointMotor2D t_motor = tailSlider.motor;
		t_motor.motorSpeed = openingSpeed;
		tailSlider.motor = t_motor;
		tailSlider.useMotor = false;
		
		// For the headobject, the motor is activated without hitting the limits in the beginning
		t_motor.motorSpeed = -closingSpeed;
		headSlider.motor = t_motor;	
		
		headSlider.useMotor = true;
		
		// Only the 2D distance counts, so any z offset between head and bush is ignored.
		headToBushDistance = new Vector2(bushObject.transform.position.x - headObject.transform.position.x, bushObject.transform.position.y - headObject.transform.position.y).magnitude;
		
		// These are the grass segments that await their destined closing to prevent the sliderjoint visually dissapearing somewhere making the grass deer up in the air
		if (headToBushDistance < 3.4f) 
		{
			leafs[0].GetComponent<Collider2D>().isTrigger = true;
			leafs[0].GetComponent<Renderer>().enabled = false;
			leafs[0].transform.Find("Shadow").GetComponent<Renderer>().enabled = false;
		}
		
		if (headToBushDistance < 3) 
		{
			leafs[1].GetComponent<Collider2D>().isTrigger = true;
			leafs[1].GetComponent<Renderer>().enabled = false;
			leafs[1].transform.Find("Shadow").GetComponent<Renderer>().enabled = false;
		}	
		
		if (headToBushDistance < 2.4f) 
		{
			leafs[2].GetComponent<Collider2D>().isTrigger = true;
			leafs[2].GetComponent<Renderer>().enabled = false;
			leafs[2].transform.Find("Shadow").GetComponent<Renderer>().enabled = false;
		}
		
		if (headToBushDistance < 1.8f) 
		{
			leafs[3].GetComponent<Collider2D>().isTrigger = true;
			leafs[3].GetComponent<Renderer>().enabled = false;
			leafs[3].transform.Find("Shadow").GetComponent<Renderer>().enabled = false;
		}	
		
		if (headToBushDistance < 1.2f) 
		{
			leafs[4].GetComponent<Collider2D>().isTrigger = true;
			leafs[4].GetComponent<Renderer>().enabled = false;
			leafs[4].transform.Find("Shadow").GetComponent<Renderer>().enabled = false;
		}
		
		// In the case of the door:
		if (overrideLimitLength != 0) {
			if (overrideLimitLength > 0) {			
				JointTranslationLimits2D t_limit = new JointTranslationLimits2D();
				t_limit.max = overrideLimitLength;
				
				headSlider.limits = t_limit;
				tailSlider.limits = t_limit;
			}
			
			// A negative length starts the door open, with the tail motor driving instead of the
			// head.
			if (overrideLimitLength < 0) {
				 isClosed = false;
				
				openAtStart = true;
				
				JointTranslationLimits2D t_limit = new JointTranslationLimits2D();
				t_limit.min = overrideLimitLength;
				
				headSlider.limits = t_limit;
				tailSlider.limits = t_limit;
				
				// Switches places with the motors (they will be opposite at start)
				headSlider.useMotor = false;
				tailSlider.useMotor = true;
			}			
		}
		// overrideLimitLength == 0 means that everything will follow the path/motor direction from inspector
		else {
			// Just in case one can accidentally place a door over a bush and ahve no idea the basic function is changed
			if (headToBushDistance < 1) {
				openAtStart = true;
				isClosed = false;
			}
			if (!openAtStart) {
				
				// Shortens the travel by how far the head sits nearer than the standard 4.95. For
				// example, with max 5 and a distance of 3.95, the new max is 4.
				float limitDistance = headSlider.limits.max - (standardDistanceBetweenHeadandBush - headToBushDistance);
				
				JointTranslationLimits2D t_limit = new JointTranslationLimits2D();
				t_limit.max = limitDistance;
					
				tailSlider.limits = t_limit;
				headSlider.limits = t_limit;
			}
			// If opens at the start, the whole operation is basicly switched places with
			// !openAtStart arguement inside Open() and Close() + the door starts to open upon gate toggling
			else {
				JointTranslationLimits2D t_limit = new JointTranslationLimits2D();
				// Mirrors the inspector max to the negative side, so the door travels the same
				// length the opposite way.
				t_limit.min = -headSlider.limits.max;;
					
				tailSlider.limits = t_limit;
				headSlider.limits = t_limit;
				
				// To give the opening some speed
				t_motor = tailSlider.motor;
				t_motor.motorSpeed = openingSpeed;
				tailSlider.motor = t_motor;			
				
				t_motor = headSlider.motor;
				t_motor.motorSpeed = -closingSpeed;
				headSlider.motor = t_motor;			
				
				headSlider.useMotor = false;
			}
		}
	}
	
	protected void Update () {
		// While opening is in progress, this checks if the tail has reached its upper limit
		if (isCheckingOpening) {
			if (tailSlider.limitState == JointLimitState2D.UpperLimit) {
				isCheckingOpening = false;
				StopMovementEffects();
			}
		}
		
		if (isCheckingClosing) {
			if (headSlider.limitState == JointLimitState2D.LowerLimit) {
				isCheckingClosing = false;	
				PlayClosingSound();
				// Only a finished close sets isClosed, so the opening sound in Open() plays only
				// after a full close.
				isClosed = true;
				StopMovementEffects();
			}
		}
	}
	
	
	protected void StartMovementEffects() {
		leafPsys.Play();
		
		PlayMovementSound();
	}
	
	protected void StartGlow() {
		glowObject.SetActive(true);
		glowAnimation.Play();
	}
	
	protected void StopGlow() {
		glowObject.SetActive(false);
		glowAnimation.Stop();
	}
	
	protected void StopMovementEffects() {
		leafPsys.Stop();
		
		// Started by string name, so PlayMovementSound can stop it with StopCoroutine using the
		// same string.
		StartCoroutine("FadeSound");
	}
	
	protected void PlayMagicParticles() {
		magisPsys.Play();
	}
		
	
	// Setting scripting variables and values in order to finally open or close the door
	protected virtual void Open() {	
		// Closed doors play the opening sound once. Reopening during a close does not replay it.
		if (isClosed) {
			PlayOpeningSound();
			isClosed = false;
		}
		
		if (openAtStart) {
			BushFadeOut();
		}
		else {
			BushFadeIn();
		}
		
		StartMovementEffects();
		
		isCheckingClosing = false;
		isCheckingOpening = true;	
		
		vanisher.Vanish();
	
		headSlider.useMotor = false;
		tailSlider.useMotor = true;
	}
	
	protected virtual void Close () {
		StartMovementEffects();
		
		if (openAtStart) {
			BushFadeIn();
		}
		else {
			BushFadeOut();
		}
		
		isCheckingClosing = true;
		isCheckingOpening = false;	
		
		vanisher.Unvanish();
		
		headSlider.useMotor = true;
		tailSlider.useMotor = false;
	}
	
	protected void Activate() {
		// Bush animation and particles play on every trigger, even before the limit is reached.
		++triggerCount;				
		
		bushAnimation.Play();
		PlayMagicParticles();
		
		// isActivated keeps extra triggers above the limit from calling Open or Close again.
		if (!isActivated && triggerCount >= triggerLimit) {
			isActivated = true;
			
			StartGlow();
			// StartGlow already plays this animation, so it is played twice here.
			glowAnimation.Play();
				
			if (openAtStart) {
				Close();
			}
			else {
				Open();
			}
		}
	}
	
	protected void Deactivate() {
		--triggerCount;
				
		// Not enough switches are active anymore and the door is ready to close
		if (isActivated && triggerCount < triggerLimit) {
			isActivated = false;
			
			StopGlow();
			
			if (openAtStart) {
				Open();
			}
			else {
				Close();
			}
		}
	}

	protected void PlayMovementSound() {
		if (aud1 && movementSound) {
			// Cancels any fade still running, so a new movement is not silenced partway through.
			StopCoroutine("FadeSound");
			aud1.volume = aud1StartingVolume;
			
			aud1.clip = movementSound;
			aud1.Play();
		}
	}
	
	protected void PlayOpeningSound() {
		if (aud2 && openingSound) {	
			aud2.clip = openingSound;
			aud2.Play();	
		}
	}
	
	protected void PlayClosingSound() {
		if (aud2 && closingSound) {
			aud2.clip = closingSound;
			aud2.Play();	
		}
	}
	
	/// <summary>
	/// Lowers the volume by 0.15 every 0.1 s. From a volume of 1, it reaches 0 after 7 steps, about
	/// 0.7 s.
	/// </summary>
	protected IEnumerator FadeSound () {
		while (aud1.volume > 0) {
			aud1.volume -= 0.15f;
			
			yield return new WaitForSeconds(0.1f);
		}
		
		aud1.Stop();
	}

	// functions to fade bush out/in when the gate is triggered
	protected void BushFadeIn(){ 
		StopCoroutine("FadeInBushSprite");
		StopCoroutine("FadeOutBushSprite");	
		
		StartCoroutine("FadeInBushSprite");
	}

	protected void BushFadeOut() {
		StopCoroutine("FadeInBushSprite");
		StopCoroutine("FadeOutBushSprite");	
		
		StartCoroutine("FadeOutBushSprite");
	}

	// co-routines actually effecting the fade in and fade out effects
	protected IEnumerator FadeInBushSprite () {
		offBushSpriteRenderer.enabled = true;
		Color tempOffColour = offBushSpriteRenderer.color;		
		
		float i = tempOffColour.a;
		// Adds 0.06 alpha per frame, so a fade from 0 to 1 takes about 17 frames. The alpha can
		// slightly overshoot 1, or undershoot 0 in the fade-out.
		while (i < 1) {
			i += 0.06f;
			tempOffColour.a = i;
			offBushSpriteRenderer.color = tempOffColour;
			yield return new WaitForSeconds(Time.deltaTime);
		}
	}

	protected IEnumerator FadeOutBushSprite () {
		offBushSpriteRenderer.enabled = true;
		Color tempOffColour = offBushSpriteRenderer.color;		
		
		float i = tempOffColour.a;
		while (i > 0) {
			i -= 0.06f;
			tempOffColour.a = i;
			offBushSpriteRenderer.color = tempOffColour;
			yield return new WaitForSeconds(Time.deltaTime);
		}
	}
}
