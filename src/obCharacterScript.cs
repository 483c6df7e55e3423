/*
 * Passes ChangeAniEnd calls on to the assigned mCharacterChoice.
 */
using UnityEngine;

public class obCharacterScript : MonoBehaviour
{
	public CharacterChoice mCharacterChoice;
	// Use this for initialization
	void Start()
	{

	}

	public void ChangeAniEnd()
	{
		mCharacterChoice.ChangeAniEnd();
	}

}
