/*
 * Serializable record of a mission's title and description keys, type, icon and cops flag.
 */
using System;
using ObreDor.Constants;
using UnityEngine;

[Serializable]
public class MissionDescription
{
	public string TitleKey;

	public MissionType type;

	public string DescriptionKey;

	public Texture IconTexture;

	public bool copsEnabled;
}
