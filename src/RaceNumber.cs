/*
 * Serializable data holder pairing a RaceColor with integer values, without any logic.
 */
using UnityEngine;

[System.Serializable]
public class RaceNumber
{
	public RaceColor color;   //颜色类别
	public int raceChereps;   //赛豆
	public int raceStar;      //名次
	public int money;
	public int exp;
	
}
