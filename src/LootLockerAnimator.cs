/*
 * Animates a locker in phases driven by flags, which Update advances with one shared lerp value
 * that resets to 0 as each phase ends. Open starts an unlock phase that fades the hologram lock
 * tint to zero and slides the doors out; the doors then rotate open. Close rotates the doors shut
 * and then relocks, sliding the doors back and fading the tint in, or destroys the hologram lock
 * if the container is empty. Start must run before Update, because it fetches the lock material.
 */
using System;
using UnityEngine;
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(LootContainer))]
[System.Serializable]
public class LootLockerAnimator : LootContainerAnimator
{
	public LootContainer Container;
	public GameObject myUpperDoor;
	public GameObject myLowerDoor;
	public GameObject myHoloLock;
	public Material myHoloLockMaterial;
	private Color lockColor;
	private float upperDoorOpenRotation;
	private float lowerDoorOpenRotation;
	private float lerp;
	private bool isUnlocked;
	private bool isLocking;
	private bool isActive;
	public bool isClosing;
	private bool firstOpen;
	public Color closedColor;
	public Color openColor;
	private Vector4 tempColor;
	private bool isOpen;
	
	public LootLockerAnimator() {
		this.upperDoorOpenRotation = 90;
		this.lowerDoorOpenRotation = 90;
	}
	
	public virtual void Start()
	{
		// Renderer.material returns this renderer's own material instance, so tinting it leaves
		// other objects that share the material unchanged.
		this.myHoloLockMaterial           = ((((this.myHoloLock.transform.gameObject).gameObject).GetComponent<Renderer>()).material);
		this.myHoloLockMaterial.SetColor("_TintColor", this.closedColor);
		// The unlock phase fades from lockColor; after the first unlock it becomes openColor,
		// which the relock phase fades back toward.
		this.lockColor         = this.myHoloLockMaterial.GetColor("_TintColor");
		if ((this.Container == null)) this.Container = ((GetComponent<LootContainer>()));
	}
	public override void Open()
	{
		base.Open();
		this.isOpen      = true;
		this.firstOpen   = true;
		this.isUnlocked  = true;
	}
	public override void Close()
	{
		base.Close();
		this.isClosing = true;
		this.isOpen = false;
	}
	public virtual void Update()
	{
		if (this.isUnlocked)
		{
			// Adding 2 per second makes the unlock phase last half a second, since lerp reaches 1
			// after 0.5 s.
			this.lerp = this.lerp + UnityEngine.Time.deltaTime * 2f;
			this.tempColor = UnityEngine.Vector4.Lerp(lockColor, UnityEngine.Vector4.zero, this.lerp);
			this.myHoloLockMaterial.SetColor("_TintColor", this.tempColor);
			var positionX        = UnityEngine.Mathf.Lerp(7.5f, 10f, this.lerp);
			var locker           = this.myLowerDoor.transform.localPosition;
			locker.x = positionX;
			this.myLowerDoor.transform.localPosition = locker;
			var positionY        = UnityEngine.Mathf.Lerp(22, 23, this.lerp);
			var locker1           = this.myUpperDoor.transform.localPosition;
			locker1.y =   positionY;
			this.myUpperDoor.transform.localPosition = locker1;
			if (!(this.lerp < 1))
			{
				this.lerp = 0;
				this.isUnlocked = false;
				this.isActive = true;
				lockColor = openColor;
			}
		}
		if (this.isActive)
		{
			// The extra 0.02 per frame speeds the swing: at 60 fps each frame adds about 0.053, so
			// the doors open in roughly 19 frames.
			this.lerp = this.lerp + 0.02f + UnityEngine.Time.deltaTime * 2f;
			var upperDoorAngle = UnityEngine.Mathf.Lerp(0, this.upperDoorOpenRotation, this.lerp);
			var locker                                          = this.myUpperDoor.transform.localEulerAngles;
			locker.z = upperDoorAngle;
			this.myUpperDoor.transform.localEulerAngles = locker;
			var lowerDoorAngle =- UnityEngine.Mathf.Lerp(0, this.upperDoorOpenRotation, this.lerp);
			var locker1                                          = this.myLowerDoor.transform.localEulerAngles;
			locker1.z =   lowerDoorAngle;
			this.myLowerDoor.transform.localEulerAngles = locker1;
			if (!(this.lerp < 1))
			{
				this.lerp = 0;
				this.isActive = false;
			}
		}
		else if (this.isClosing)
		{
			// Closing starts only after the open swing has finished, because it is the else branch
			// of the isActive check.
			this.lerp = this.lerp + UnityEngine.Time.deltaTime * 2f;
			var upperDoorAngle = UnityEngine.Mathf.Lerp(this.upperDoorOpenRotation, 0, this.lerp);
			var locker                                          = this.myUpperDoor.transform.localEulerAngles;
			locker.z = upperDoorAngle;
			this.myUpperDoor.transform.localEulerAngles = locker;
			var lowerDoorAngle =- UnityEngine.Mathf.Lerp(this.upperDoorOpenRotation, 0, this.lerp);
			var locker1                                          = this.myLowerDoor.transform.localEulerAngles;
			locker1.z =   lowerDoorAngle;
			this.myLowerDoor.transform.localEulerAngles = locker1;
			if (!(this.lerp < 1))
			{
				this.lerp = 0;
				this.isClosing = false;
				this.isLocking = true;
			}
		}
		if (this.isLocking)
		{
			this.isOpen = false;
			// A container that has been emptied loses its hologram lock instead of relocking.
			if ((this.Container).IsEmpty())
			{
				this.isLocking = false;
				UnityEngine.Object.Destroy(this.myHoloLock);
			}
			else
			{
				// Adding 3 per second makes relocking take a third of a second.
				this.lerp = this.lerp + UnityEngine.Time.deltaTime * 3f;
				this.tempColor = UnityEngine.Vector4.Lerp(closedColor, lockColor, this.lerp);
				this.myHoloLockMaterial.SetColor("_TintColor", this.tempColor);
				var positionX        = UnityEngine.Mathf.Lerp(10f, 7.5f, this.lerp);
				var locker           = this.myLowerDoor.transform.localPosition;
				locker.x = positionX;
				this.myLowerDoor.transform.localPosition = locker;
				var positionY        = UnityEngine.Mathf.Lerp(23, 22, this.lerp);
				var locker1           = this.myUpperDoor.transform.localPosition;
				locker1.y =   positionY;
				this.myUpperDoor.transform.localPosition = locker1;
				if (!(this.lerp < 1))
				{
					this.lerp = 0;
					this.isLocking = false;
				}
			}
		}
	}
	public virtual void Main()
	{
	}
}
