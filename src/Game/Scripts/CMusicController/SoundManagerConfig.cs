/*
 * Asset listing the audio clips for the main menu, settings, button click and hover, starting
 * object work and finishing cooking.
 */
using System.Collections.Generic;
using UnityEngine;

namespace game
{
[CreateAssetMenu(fileName = "SoundManagerConfig", menuName = "SoundManager Config", order = 53)]
public class SoundManagerConfig : ScriptableObject
{
	public AudioClip MainMenu;
	public List<AudioClip> SettingSounds;
	public AudioClip ButtonClickClip;
	public AudioClip ButtonPointerEnter;
	public AudioClip StartWorkingObject;
	public AudioClip EndCookingFood;
}
}
