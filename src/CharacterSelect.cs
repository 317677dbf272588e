/*
 * Lets two players each move a highlight across three icon slots and lock in a character by
 * pressing punch or kick. Start collects the slot and highlight children. Each Update reads both
 * players' horizontal input, wraps their indices and stores any locked choice in the
 * MyCharacterSelections object. Once both players have locked in, it asks MainMenu to start the
 * game.
 */
using UnityEngine;

public class CharacterSelect : MonoBehaviour {

	// Use this for initialization
	void Start () {
		IconMountPoint1 = transform.FindChild("IconMountPoint1");
		IconMountPoint2 = transform.FindChild("IconMountPoint2");
		IconMountPoint3 = transform.FindChild("IconMountPoint3");
		PlayerHighlight1 = transform.FindChild("PlayerHighlight1");
		PlayerHighlight2 = transform.FindChild("PlayerHighlight2");

		// Array order sets index order, so index 0 is IconMountPoint1 and the highlight moves
		// through the slots in that order.
		this.icons = new Transform[3];
		this.icons[0] = IconMountPoint1;
		this.icons[1] = IconMountPoint2;
		this.icons[2] = IconMountPoint3;
	}
	
	// Update is called once per frame
	void Update () {

		// Player 1 Inputs
		if ((Input.GetAxis("Joystick1XAxis") < 0 && p1Sign != -1) ||
			Input.GetButtonDown("Joystick1XAxisKeyboardLeft"))
		{
			// Any negative stick value counts, but only when the last acted direction was not
			// already left. Keyboard presses bypass that gate, so each press moves the highlight
			// once.
			this.p1Index -= 1;
			if (this.p1Index < 0)
			{
				// Wraps to the last slot, for example 0 minus 1 gives -1, which becomes 2 with
				// three icons.
				this.p1Index = this.icons.Length - 1;
			}
			p1Dirty = true;
			p1Sign = -1;
		}
		else if ((Input.GetAxis("Joystick1XAxis") > 0 && p1Sign != 1) ||
				 Input.GetButtonDown("Joystick1XAxisKeyboardRight"))
		{
			this.p1Index += 1;
			// Wraps to the first slot, for example 2 plus 1 gives 3, which is past the last index
			// 2, so it becomes 0.
			if (this.p1Index > this.icons.Length - 1)
			{
				this.p1Index = 0;
			}
			this.p1Dirty = true;
			this.p1Sign = 1;
		}
		else if (Input.GetAxis("Joystick1XAxis") == 0)
		{
			// A held stick moves the highlight once; it moves again after coming back to the middle.
			this.p1Sign = 0;

		}

		// Player 2 Inputs
		if ((Input.GetAxis("Joystick2XAxis") < 0 && p2Sign != -1) ||
		    Input.GetButtonDown("Joystick2XAxisKeyboardLeft"))
		{
			this.p2Index -= 1;
			if (this.p2Index < 0)
			{
				this.p2Index = this.icons.Length - 1;
			}
			p2Dirty = true;
			p2Sign = -1;
		}
		else if ((Input.GetAxis("Joystick2XAxis") > 0 && p2Sign != 1) ||
		         Input.GetButtonDown("Joystick2XAxisKeyboardRight"))
		{
			this.p2Index += 1;
			if (this.p2Index > this.icons.Length - 1)
			{
				this.p2Index = 0;
			}
			this.p2Dirty = true;
			this.p2Sign = 1;
		}
		else if (Input.GetAxis("Joystick2XAxis") == 0)
		{
			this.p2Sign = 0;
		}

		// A commit is final; the highlight can still move afterwards, but later presses are
		// ignored.
		if (!committed1)
		{
			if (Input.GetButtonDown("Joy1Punch") || 
			    Input.GetButtonDown("Joy1Kick"))
			{
				this.committed1 = true;
				MyCharacterSelections selections = FindObjectOfType<MyCharacterSelections>();
				// skin1 needs an entry for every icon index, or this lookup fails.
				selections.playerPrefab1 = this.skin1[p1Index];
			}
		}

		if (!committed2)
		{
			if (Input.GetButtonDown("Joy2Punch") || 
			    Input.GetButtonDown("Joy2Kick"))
			{
				this.committed2 = true;
				MyCharacterSelections selections = FindObjectOfType<MyCharacterSelections>();
				selections.playerPrefab2 = this.skin2[p2Index];
			}
		}

		if (this.committed1 && this.committed2)
		{
			// Relies on a MainMenu and a MyCharacterSelections being present in the scene.
			MainMenu mainMenu = FindObjectOfType<MainMenu>();
			MyCharacterSelections selections = FindObjectOfType<MyCharacterSelections>();
			mainMenu.StartGame(selections.playerPrefab1,
			                   selections.playerPrefab2);
		}

		// Actualize UI elements.
		if (this.p1Dirty)
		{
			// Snaps the highlight to the world position of the chosen slot.
			this.PlayerHighlight1.position = this.icons[this.p1Index].position;

		}
		if (this.p2Dirty)
		{
			this.PlayerHighlight2.position = this.icons[this.p2Index].position;
		}
	}

	private void CommitToCharacter(int index)
	{
		switch (index)
		{
		}
	}

	public Character[] skin1;
	public Character[] skin2;

	private Transform IconMountPoint1;
	private Transform IconMountPoint2;
	private Transform IconMountPoint3;
	
	private Transform PlayerHighlight1;
	private Transform PlayerHighlight2;

	private int p1Index = 0;

	/// <summary>
	/// Player 2 starts on the third slot and player 1 on the first.
	/// </summary>
	private int p2Index = 2;

	/// <summary>
	/// Holds the last direction acted on: -1 for left, 1 for right, 0 at rest.
	/// </summary>
	private int p1Sign = 0;
	private int p2Sign = 0;

	/// <summary>
	/// Starting dirty places both highlights on the first Update.
	/// </summary>
	private bool p1Dirty = true;
	private bool p2Dirty = true;

	private bool committed1 = false;
	private bool committed2 = false;

	private Transform[] icons;

}
