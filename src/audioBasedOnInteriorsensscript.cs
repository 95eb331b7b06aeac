/*
 * Each frame routes a list of audio sources to one of three mixer groups by where the player is.
 * If the player is sensed inside one of this car's interiors, the car-sounds group is used;
 * otherwise the main or outside group is used, depending on how the interior this object senses
 * relates to the player's current interior. The chosen group is also kept in selectedGroup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class audioBasedOnInteriorsensscript : MonoBehaviour
{

	public AudioMixerGroup selectedGroup;
	public interiorscript[] defInterior;
	public carscript def;
	public List<AudioSource> Sources;
	public AudioMixerGroup GMain;
	public AudioMixerGroup GOutSide;
	public AudioMixerGroup GCarSounds;
	public sens interiorSens;
	public bool outSide;
	public bool playerInside;

	private void Update()
	{
		playerInside = false;
		outSide = true;
		// The car check runs only when def is set and returns early on a match, after also storing
		// the found interior as the player's carInterior.
		if (def != null && mainscript.M.player.interiorsens.sensed)
		{
			foreach (var c in mainscript.M.player.interiorsens.T2)
			{
				if (c.GetComponent<interiorscript>() != null)
				{
					foreach (var interior in defInterior)
					{
						if (c.GetComponent<interiorscript>() == interior)
						{
							mainscript.M.player.carInterior = interior;
							playerInside = true;
							outSide = true;
							SetSources();
							return;
						}
					}
				}
			}
		}

		// Sounds count as inside when the sensed interior is the player's current one, shares its
		// parent, is its parent, or has it as parent, or when the player is in no interior; if
		// nothing is sensed they count as outside.
		if (interiorSens.sensed)
		{
			if (mainscript.M.player.currentInterior != null)
			{
				if (interiorSens.T == mainscript.M.player.currentInterior.transform)
				{
					outSide = false;
				}
				else if (interiorSens.T.GetComponent<interiorscript>() != null)
				{
					if (interiorSens.T.GetComponent<interiorscript>().parent != null)
					{
						if (interiorSens.T.GetComponent<interiorscript>().parent ==
						    mainscript.M.player.currentInterior)
						{
							outSide = false;
						}
						else if (mainscript.M.player.currentInterior.parent != null &&
						         mainscript.M.player.currentInterior.parent ==
						         interiorSens.T.GetComponent<interiorscript>().parent)
						{
							outSide = false;
						}
					}
					else
					{
						if (mainscript.M.player.currentInterior.parent != null && mainscript.M.player.currentInterior.parent.transform == interiorSens.T)
						{
							outSide = false;
						}
					}
				}
			}
			else
			{
				outSide = false;
			}
		}
		else
		{
			outSide = true;
		}

		SetSources();
	}

	public void SetSources()
	{
		if (playerInside)
		{
			selectedGroup = GCarSounds;
			foreach (var source in Sources)
			{
				source.outputAudioMixerGroup = GCarSounds;
			}
		}
		else
		{
			foreach (var source in Sources)
			{
				source.outputAudioMixerGroup = outSide ? GOutSide : GMain;
			}

			selectedGroup = outSide ? GOutSide : GMain;
		}
	}
}
