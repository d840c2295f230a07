/*
 * Drives a door that opens through a lever stick, a gear and a sliding door, each moved by a 2D
 * joint motor. Activate and Deactivate count incoming triggers, and once the count reaches
 * triggerLimit, StartOperation sets the opening or closing flag. Update then calls OpenDoor or
 * CloseDoor every frame. Those methods advance doorPhaseID as each joint reaches a limit, so
 * opening runs stick, then gear and door together, then stop, and closing runs the same stages
 * backwards. isOpen and the two flags are shared state read and written by all of these steps.
 */
using UnityEngine;

public class CastleDoorScript : MonoBehaviour {

	public Color offColor;
	public Color onColor;
	public bool isOpenByDefault;
	public int triggerLimit = 1;
	public bool isOneUseOnly;
	bool isOpen;
	int triggerCount;
	int activationCount;
	public GameObject door;
	public AudioClip openSound;
	public AudioClip closeSound;
	public GameObject gear;
	public GameObject stick;
	public GameObject Steam;
	public GameObject machineOn;
	public GameObject machineOff;
	/// <summary>
	/// 0 means the stick is still moving, 1 means the gear and door slider are being driven, and 2
	/// means the door has reached its end with both motors off.
	/// </summary>
	public int doorPhaseID; //tracking the movement phase of the door
	public float stickMotorSpeed;
	public float gearMotorSpeed;
	public float doorMotorSpeed;
	public bool closing;
	public bool opening;
	/// <summary>
	/// When true, each stage waits for the opposite joint limit (lower instead of upper, and the
	/// reverse). Motor speeds keep the same sign either way, so a stage only finishes if those
	/// signs push the joints toward the swapped limits.
	/// </summary>
	public bool reverted;
	public GameObject[] indicators = new GameObject[4];
	HingeJoint2D stickHingeJoint;
	HingeJoint2D gearHingeJoint;
	SliderJoint2D doorSliderJoint;
	JointMotor2D motorstick;
	JointMotor2D motorgear;
	JointMotor2D motor;

	void Start () {
		// Stick and gear need a HingeJoint2D and door needs a SliderJoint2D, otherwise reading
		// .motor below throws.
		stickHingeJoint = stick.GetComponent<HingeJoint2D>();
		gearHingeJoint = gear.GetComponent<HingeJoint2D>();
		doorSliderJoint = door.GetComponent<SliderJoint2D>();
		motorstick = stickHingeJoint.motor;
		motorgear = gearHingeJoint.motor;
		motor = doorSliderJoint.motor;
		// isOpen starts out matching the default, so StartOperation and StopOperation pick the
		// right direction on the first trigger.
		isOpen = isOpenByDefault;
	}
	/// <summary>
	/// A flag stays set after its motion finishes, so the matching method keeps running every frame
	/// and holds the final phase.
	/// </summary>
	void Update () {
		if (closing) {
			CloseDoor();
		}
		if (opening) {
			OpenDoor();
		}
	}


	/// <summary>
	/// Example with triggerLimit 3: the first two calls only swing the lever through LeverOpen, and
	/// the third starts the door. With triggerLimit 1 the lever step is skipped and the first call
	/// starts the door directly.
	/// </summary>
	void Activate () {
		triggerCount++;
		if (triggerLimit > 1 && triggerCount < triggerLimit) {
			LeverOpen();
		}
		if (triggerCount >= triggerLimit) {
			StartOperation();
		}
	}
	/// <summary>
	/// The lever returns only when every trigger has been released and the count is back to 0.
	/// Dropping below triggerLimit by even one reverses the door, so with limit 3 and count 3, one
	/// release stops the operation but leaves the lever up.
	/// </summary>
	void Deactivate () {
		triggerCount--;
		if (triggerCount == 0) {
			LeverClose();
		}
		if (triggerCount < triggerLimit) {
			StopOperation();
		}
		
	}
	
	/// <summary>
	/// Only moves the door away from its default state: a normally closed door that is closed
	/// starts opening, and a normally open door that is open starts closing; otherwise no flag
	/// changes. activationCount still rises, so with isOneUseOnly the first call locks both this
	/// and StopOperation.
	/// </summary>
	void StartOperation () {
		if (isOneUseOnly && activationCount > 0) {
			return;
		}
		if (!isOpenByDefault && !isOpen) {
			opening = true;
			closing = false;
		}
		if (isOpenByDefault && isOpen) {
			opening = false;
			closing = true;
		}
		activationCount++;
	}
	/// <summary>
	/// Mirror of StartOperation: sends the door back toward its default state if it has left it.
	/// </summary>
	void StopOperation () {
		if (isOneUseOnly && activationCount > 0) {
			return;
		}
		if (!isOpenByDefault && isOpen) {
			opening = false;
			closing = true;
		}
		if (isOpenByDefault && !isOpen) {
			opening = true;
			closing = false;
		}
	}
	/// <summary>
	/// Frees the gear and drives the stick forward. If the stick already sits at its end limit,
	/// doorPhaseID jumps to 1 so a later OpenDoor starts with the gear and door.
	/// </summary>
	void LeverOpen() {
		if (machineOn!= null && machineOff != null) {
			machineOn.SetActive(true);
			machineOff.SetActive(false);
		}
		if (!reverted)
		{
			gear.GetComponent<Rigidbody2D>().isKinematic = false;
			stickHingeJoint.useMotor = true;
			motorstick.motorSpeed = stickMotorSpeed;
			// motorstick is a JointMotor2D struct copy, so the new speed only takes effect once it
			// is assigned back to the joint.
			stickHingeJoint.motor = motorstick;
			if (stickHingeJoint.limitState == JointLimitState2D.UpperLimit)
			{
				doorPhaseID = 1;
			}
		}
		if (reverted)
		{
			gear.GetComponent<Rigidbody2D>().isKinematic = false;
			stickHingeJoint.useMotor = true;
			motorstick.motorSpeed = stickMotorSpeed;
			stickHingeJoint.motor = motorstick;
			if (stickHingeJoint.limitState == JointLimitState2D.LowerLimit)
			{
				doorPhaseID = 1;
			}
		}
		}
	/// <summary>
	/// Runs the stick motor in reverse and makes the gear kinematic only once the stick is back at
	/// its start limit. It does not change doorPhaseID.
	/// </summary>
	void LeverClose() {
		if (machineOn!= null && machineOff != null){
			machineOn.SetActive(false);
			machineOff.SetActive(true);
		}
		if (!reverted)
		{
			stickHingeJoint.useMotor = true;
			motorstick.motorSpeed = -stickMotorSpeed;
			stickHingeJoint.motor = motorstick;
			if (stickHingeJoint.limitState == JointLimitState2D.LowerLimit)
			{
				gear.GetComponent<Rigidbody2D>().isKinematic = true;
			}
		}
		if (reverted)
		{
			stickHingeJoint.useMotor = true;
			motorstick.motorSpeed = -stickMotorSpeed;
			stickHingeJoint.motor = motorstick;
			if (stickHingeJoint.limitState == JointLimitState2D.UpperLimit)
			{
				gear.GetComponent<Rigidbody2D>().isKinematic = true;
			}
		}
		}


	void OpenDoor () {
		if (machineOn!= null && machineOff != null){
			machineOn.SetActive(true);
			machineOff.SetActive(false);
		}
		if (!reverted)
		{
			// The phase checks are separate ifs rather than else-ifs, so one call can pass through
			// several stages; if the stick reaches its limit this frame, phase 1 runs in the same
			// call.
			if (doorPhaseID == 0)
			{
				gear.GetComponent<Rigidbody2D>().isKinematic = false;
				stickHingeJoint.useMotor = true;
				motorstick.motorSpeed = stickMotorSpeed;
				stickHingeJoint.motor = motorstick;
				if (stickHingeJoint.limitState == JointLimitState2D.UpperLimit)
				{
					doorPhaseID = 1;
				}
			}
			if (doorPhaseID == 1)
			{
				gear.GetComponent<Rigidbody2D>().isKinematic = false;
				gearHingeJoint.useMotor = true;
				motorgear.motorSpeed = gearMotorSpeed;
				gearHingeJoint.motor = motorgear;
				Steam.SetActive(true);
				// The door body has to be dynamic for the slider motor to move it.
				if (door.GetComponent<Rigidbody2D>().isKinematic)
				{
					door.GetComponent<Rigidbody2D>().isKinematic = false;
				}
				doorSliderJoint.useMotor = true;
				motor.motorSpeed = doorMotorSpeed;
				doorSliderJoint.motor = motor;
				if (doorSliderJoint.limitState == JointLimitState2D.UpperLimit)
				{
					doorPhaseID = 2;
				}
			}
			// opening stays set, so this block re-runs every frame, keeping the gear frozen and
			// both motors off.
			if (doorPhaseID == 2)
			{
				Steam.SetActive(false);
				gearHingeJoint.useMotor = false;
				doorSliderJoint.useMotor = false;
				gear.GetComponent<Rigidbody2D>().isKinematic = true;
			}
		}
		if (reverted)
		{
			if (doorPhaseID == 0)
			{
				gear.GetComponent<Rigidbody2D>().isKinematic = false;
				stickHingeJoint.useMotor = true;
				motorstick.motorSpeed = stickMotorSpeed;
				stickHingeJoint.motor = motorstick;
				if (stickHingeJoint.limitState == JointLimitState2D.LowerLimit)
				{
					doorPhaseID = 1;
				}
			}
			if (doorPhaseID == 1)
			{
				gear.GetComponent<Rigidbody2D>().isKinematic = false;
				gearHingeJoint.useMotor = true;
				motorgear.motorSpeed = gearMotorSpeed;
				gearHingeJoint.motor = motorgear;
				Steam.SetActive(true);
				if (door.GetComponent<Rigidbody2D>().isKinematic)
				{
					door.GetComponent<Rigidbody2D>().isKinematic = false;
				}
				doorSliderJoint.useMotor = true;
				motor.motorSpeed = doorMotorSpeed;
				doorSliderJoint.motor = motor;
				if (doorSliderJoint.limitState == JointLimitState2D.LowerLimit)
				{
					doorPhaseID = 2;
				}
			}
			if (doorPhaseID == 2)
			{
				Steam.SetActive(false);
				gearHingeJoint.useMotor = false;
				doorSliderJoint.useMotor = false;
				gear.GetComponent<Rigidbody2D>().isKinematic = true;
			}
		}
		
		// This runs every frame while opening is true; the clip starts only on the first of them.
		if (openSound && GetComponent<AudioSource>() && !isOpen)
		{
			PlaySound(openSound);
		}
		isOpen = true;
	}

	/// <summary>
	/// Reverses the opening stages. Phase 2 restarts the gear and drops straight to 1 in the same
	/// call, phase 1 drives gear and door backwards until the door reaches its start limit, and
	/// phase 0 stops the gear.
	/// </summary>
	void CloseDoor () {
		if (machineOn!= null && machineOff != null){
			machineOn.SetActive(false);
			machineOff.SetActive(true);
		}
		if (!reverted)
		{
			if (doorPhaseID == 2)
			{
				gear.GetComponent<Rigidbody2D>().isKinematic = false;
				Steam.SetActive(true);
				gearHingeJoint.useMotor = true;
				doorPhaseID = 1;
			}
			if (doorPhaseID == 1)
			{
				motorgear.motorSpeed = -gearMotorSpeed;
				gearHingeJoint.motor = motorgear;
				doorSliderJoint.useMotor = true;
				motor.motorSpeed = -doorMotorSpeed;
				doorSliderJoint.motor = motor;
				if (doorSliderJoint.limitState == JointLimitState2D.LowerLimit)
				{
					doorPhaseID = 0;
				}
			}
			if (doorPhaseID == 0)
			{
				gear.GetComponent<Rigidbody2D>().isKinematic = true;
				gear.GetComponent<Rigidbody2D>().isKinematic = false;
				gearHingeJoint.useMotor = false;
				Steam.SetActive(false);
				doorPhaseID = 0;
				// The stick is only pulled back when no trigger is still held, so a partly
				// released multi-trigger door keeps its lever forward.
				if (triggerCount == 0)
				{
					stickHingeJoint.useMotor = true;
					motorstick.motorSpeed = -stickMotorSpeed;
					stickHingeJoint.motor = motorstick;
				if (stickHingeJoint.limitState == JointLimitState2D.LowerLimit)
					{
						gear.GetComponent<Rigidbody2D>().isKinematic = true;
					}	
				}
			}
		}
		if (reverted)
		{
			if (doorPhaseID == 2)
			{
				gear.GetComponent<Rigidbody2D>().isKinematic = false;
				Steam.SetActive(true);
				gearHingeJoint.useMotor = true;
				doorPhaseID = 1;
			}
			if (doorPhaseID == 1)
			{
				motorgear.motorSpeed = -gearMotorSpeed;
				gearHingeJoint.motor = motorgear;
				doorSliderJoint.useMotor = true;
				motor.motorSpeed = -doorMotorSpeed;
				doorSliderJoint.motor = motor;
				if (doorSliderJoint.limitState == JointLimitState2D.UpperLimit)
				{
					doorPhaseID = 0;
				}
			}
			if (doorPhaseID == 0)
			{
				gear.GetComponent<Rigidbody2D>().isKinematic = true;
				gear.GetComponent<Rigidbody2D>().isKinematic = false;
				gearHingeJoint.useMotor = false;
				Steam.SetActive(false);
				doorPhaseID = 0;
				if (triggerCount == 0)
				{
					stickHingeJoint.useMotor = true;
					motorstick.motorSpeed = -stickMotorSpeed;
					stickHingeJoint.motor = motorstick;
				if (stickHingeJoint.limitState == JointLimitState2D.UpperLimit)
					{
						gear.GetComponent<Rigidbody2D>().isKinematic = true;
					}	
				}
			}
		}
	
		// isOpen is cleared right after this, so the close clip plays only on the first frame of a
		// close.
		if (closeSound && GetComponent<AudioSource>() && isOpen)
		{
			PlaySound(closeSound);
		}
		isOpen = false;
	}

	/// <summary>
	/// Replaces the source's clip and restarts it, cutting off whatever it was playing.
	/// </summary>
	void PlaySound (AudioClip clip) {
		if (GetComponent<AudioSource>() && clip) {
			GetComponent<AudioSource>().clip = clip;
			GetComponent<AudioSource>().Play();
		}
	}
}
